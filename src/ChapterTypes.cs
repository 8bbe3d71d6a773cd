/// <summary>
/// 关卡（Site.siteType）和大章的类型, 同 GameConstant.CHAPTER_TYPE_*
/// </summary>
public enum HomeItemType
{
    Normal = GameConstant.CHAPTER_TYPE_BATTLE_EASY,           // 普通关卡
    Hard = GameConstant.CHAPTER_TYPE_BATTLE_HARD,             // 困难关卡
    Tale = GameConstant.CHAPTER_TYPE_BATTLE_LUNATIC,          // 外传
    TrainingTower = GameConstant.CHAPTER_TYPE_TRAINING,       // 试炼塔
    Arena = GameConstant.CHAPTER_TYPE_ARENA_DUEL,             // 竞技场
    AwakeAndEquip = GameConstant.CHAPTER_TYPE_HERO,           // 英雄之门
    DailyChallenge = GameConstant.CHAPTER_TYPE_SPECIAL,       // 每日挑战
    Guide = 11,                                               // 引导副本 (no GameConstant counterpart)
    ExtraNormal = GameConstant.CHAPTER_TYPE_BATTLE_EASY2,
    ExtraHard = GameConstant.CHAPTER_TYPE_BATTLE_HARD2,
    ExtraTale = GameConstant.CHAPTER_TYPE_BATTLE_LUNATIC2,
    ChainChallenge = GameConstant.CHAPTER_TYPE_CHAIN_CHALLENGE, // 连战挑战
}

/// <summary>
/// 大章的类型（Chapter.chapterType）
/// </summary>
public enum ChapterType
{
    Normal = GameConstant.CHAPTER_TYPE_BATTLE_EASY,
    NORMAL = Normal,
    Hard = GameConstant.CHAPTER_TYPE_BATTLE_HARD,
    Extra = GameConstant.CHAPTER_TYPE_BATTLE_EASY2,
}

/// <summary>
/// 玩家关卡的状态（ActorSite.status）
/// </summary>
public enum SiteStatus
{
    Locked = GameConstant.ACTOR_SITE_STATUS_NOT_OPEN,
    Unlock = GameConstant.ACTOR_SITE_STATUS_OPEN,
    OPENED = Unlock,
    Complete = GameConstant.ACTOR_SITE_STATUS_PASS,
    COMPLETED = Complete,
}

/// <summary>
/// 玩家大章的状态（ActorChapter.status）：新开的大章和已通关的大章
/// </summary>
public enum ChapterStatus
{
    CREATED = GameConstant.ACTOR_CHAPTER_STATUS_OPEN,
    OPENED = GameConstant.ACTOR_CHAPTER_STATUS_PASS,
}

/// <summary>
/// 普通大章的序号（Chapter.sn）
/// </summary>
public enum NormalChapterSn
{
    First = 1,
    Second = 2,
    Third = 3,
    Seventh = 7,
}

/// <summary>
/// 外传大章的序号（Chapter.sn）
/// </summary>
public enum ExtraChapterSn
{
    First = 1,
}

/// <summary>
/// 关卡对话的类型（site_dialogue.dialogue_type）：1 战前, 2 回合开始, 3 和 4 战后
/// </summary>
public enum DialogType
{
    AfterCombat = GameConstant.DIALOGUE_TYPE_3,
    AfterCombat2 = GameConstant.DIALOGUE_TYPE_4,
}

/// <summary>
/// 关卡战斗的结果（同 CombatConstant.COMBAT_OVER_ATTACKER_WIN）
/// </summary>
public enum SiteCombatStatus
{
    Success = 1,
}
