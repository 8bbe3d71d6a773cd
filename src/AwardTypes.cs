/// <summary>
/// 奖励的类型（AwardVO.awardType, 即 Acquisition.targetType）
/// </summary>
public enum eAwardType
{
    /// <summary>
    /// Each member takes its GameConstant acquisition target type, so a raw targetType casts
    /// straight to eAwardType; an article award reads as SOUL.
    /// </summary>
    SOUL = GameConstant.ACQUISITION_TARGET_TYPE_ARTICLE,
    HERO = GameConstant.ACQUISITION_TARGET_TYPE_HERO,
    COST = GameConstant.ACQUISITION_TARGET_TYPE_CURRENCY,
}

public static class ActorConstant
{
    /// <summary>
    /// The same four target types under actor-award names, kept as plain ints so they compare with
    /// targetType without a cast.
    /// </summary>
    public const int ACTOR_AWARD_TYPE_ARTICLE = GameConstant.ACQUISITION_TARGET_TYPE_ARTICLE;
    public const int ACTOR_AWARD_TYPE_ATTRIBUTE = GameConstant.ACQUISITION_TARGET_TYPE_ACTOR_ATTRIBUTE;
    public const int ACTOR_AWARD_TYPE_HERO = GameConstant.ACQUISITION_TARGET_TYPE_HERO;
    public const int ACTOR_AWARD_TYPE_CURRENCY = GameConstant.ACQUISITION_TARGET_TYPE_CURRENCY;
}

public static class GameAwardType
{
    /// <summary>
    /// EQUIPMENT equals ITEM, so a switch over these constants cannot have a case for both.
    /// </summary>
    public const int HERO = GameConstant.ACQUISITION_TARGET_TYPE_HERO;
    public const int ITEM = GameConstant.ACQUISITION_TARGET_TYPE_ARTICLE;
    // 装备也是物品
    public const int EQUIPMENT = GameConstant.ACQUISITION_TARGET_TYPE_ARTICLE;
}

public static class MailConstant
{
    public enum MailStatus
    {
        /// <summary>
        /// The values are GameConstant's, so a mail status from the server casts directly to
        /// MailStatus.
        /// </summary>
        UNREAD = GameConstant.MAIL_STATUS_UNREAD,
        READ = GameConstant.MAIL_STATUS_READ,
    }

    public enum AttachmentStatus
    {
        /// <summary>
        /// NONE, ATTACHMENT and RECEIVED take the codes for no attachment, an available one and a
        /// picked one.
        /// </summary>
        NONE = GameConstant.MAIL_ATTACHMENT_NON,
        ATTACHMENT = GameConstant.MAIL_ATTACHMENT_AVAILABLE,
        RECEIVED = GameConstant.MAIL_ATTACHMENT_PICKED,
    }
}

/// <summary>
/// 物品ID
/// </summary>
public static class ArticleId
{
    // 贤者之石：复活用的物品 (article type GameConstant.ARTICLE_TYPE_REVIVE)
    public const int SageStone = 34;
}

/// <summary>
/// 货币ID
/// </summary>
public static class ResourceType
{
    public const int GoldIngot = GameConstant.CURRENCY_TYPE_GOLD;
}

public static class MoneyType
{
    public const int PREMIUM_A = GameConstant.CURRENCY_TYPE_CRYSTAL;
}

/// <summary>
/// 发给服务器的游戏ID
/// </summary>
public enum EuclidGame
{
    dadoudou = 1,
}
