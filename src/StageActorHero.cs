/// <summary>
/// 战斗格子内玩家英雄信息。
/// </summary>
public class StageActorHero
{

    /// <summary>
    /// 战斗英雄信息。
    /// </summary>
    public ActorHero actorHero { get; set; }
    /// <summary>
    /// 当前HP（仅限初始化数据）。
    /// </summary>
    public int hp { get; set; }
    /// <summary>
    /// 当前CD（仅限初始化数据）。
    /// </summary>
    public int cd { get; set; }

    /// <summary>
    /// 创建一个战斗格子。
    /// </summary>
    /// <param name="actorHeroId">OwnerID + ActorHeroID</param>
    /// <param name="hp"></param>
    /// <param name="cd"></param>
    /// <returns></returns>
    public static StageActorHero Initialize(long actorHeroId,int hp = 0,int cd = 0)
    {
        StageActorHero sah = new StageActorHero();
        // Throws before any data is loaded, because GameData.actor is null. An unknown id leaves
        // actorHero null.
        var ah =GameData.actor.GetActorHero(actorHeroId);
        if (ah != null)
        {
            // Works on a copy, so changes made during combat do not reach the stored hero.
            sah.actorHero = ah.Clone() as ActorHero;
        }
        sah.hp = hp;
        sah.cd = cd;
        return sah;
    }
}
