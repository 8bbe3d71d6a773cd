/// <summary>
/// Extends AwardVO with a mail id and a hero head, filled from a single mail attachment. Amount, id
/// and mail id are copied first. The switch then sets name and icon for article and currency
/// targets, gives hero targets only a level-1 head, and gives unknown types an empty name and a
/// placeholder icon.
/// </summary>
public class MailAwardVO : AwardVO
{
    public long mailId;
    public HeroHeadVO heroHeadVO;
    
    public MailAwardVO() : base()
    {

    }
    public static MailAwardVO Initialize(MailAttachment mailAttachment)
    {
        MailAwardVO vo = new MailAwardVO();
        vo.amount = mailAttachment.amount;
        vo.id = mailAttachment.targetId;
        vo.mailId = mailAttachment.mailId;

        switch (mailAttachment.targetType)
        {
            case ActorConstant.ACTOR_AWARD_TYPE_ARTICLE:
                Article article = DataHelper.GetArticle(mailAttachment.targetId);
                vo.name = article.name;
                vo.icon = article.resource.icon1;
                break;
            case ActorConstant.ACTOR_AWARD_TYPE_HERO:
                Hero hero = DataHelper.GetHero(mailAttachment.targetId);
                ActorHero ah = new ActorHero();
                // For heroes the amount is read as the star count, so an amount of 5 gives a
                // 5-star, level-1 head.
                ah.star = (int) mailAttachment.amount;
                ah.level = 1;
                ah.heroId = hero.id;
                vo.heroHeadVO = HeroHeadVO.TransformActorHeroToMail(ah);
                break;

            case ActorConstant.ACTOR_AWARD_TYPE_CURRENCY:
                Currency currency = DataHelper.GetCurrency(mailAttachment.targetId);
                vo.name = currency.name;
                vo.icon = currency.resource.icon1;
                break;

            default:
                vo.name = string.Empty;
                vo.icon = "UIMASK";
                break;
        }

        return vo;
    }

}
