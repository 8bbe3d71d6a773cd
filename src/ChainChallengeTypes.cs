/// <summary>
/// 连战挑战的难度, 同 GameConstant.CHAIN_CHALLENGE_*
/// </summary>
public enum ChainChallengeType
{
    CHALLENGE_NORMAL = GameConstant.CHAIN_CHALLENGE_EASY,
    CHALLENGE_HARD = GameConstant.CHAIN_CHALLENGE_HARD,
    CHALLENGE_HERO = GameConstant.CHAIN_CHALLENGE_LUNATIC,
}

/// <summary>
/// 连战挑战的世界
/// </summary>
public enum ChainChallengeWorldType
{
    FIRST = 1,
    SECOND = 2,
}

/// <summary>
/// 玩家连战大章的状态, 同 GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_*
/// </summary>
public enum ChainChallengeStatus
{
    Opened = GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_OPEN,
    Finished = GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_PASS,
}

/// <summary>
/// 连战大章的显示状态
/// </summary>
public enum ChainChapterState
{
    FORBIDDEN = GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_NOT_OPEN,
    PASS = GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_PASS,
}

/// <summary>
/// 连战挑战的显示状态
/// </summary>
public enum ChainState
{
    UNLOCK = GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_OPEN,
    COMPLETE = GameConstant.ACTOR_CHAIN_CHALLENGE_STATUS_PASS,
}

/// <summary>
/// 连战中一个关卡的战斗结果, 同 GameConstant.CHAIN_COMBAT_*
/// </summary>
public enum ForChainSiteStatus
{
    Succ = GameConstant.CHAIN_COMBAT_ATTACK_WIN,
    Fail = GameConstant.CHAIN_COMBAT_DEFENSE_WIN,
}
