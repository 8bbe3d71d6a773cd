/*
 * Plain data models for player status, subscriptions, summons, tasks, the arena, chapters,
 * check-in and combat setup, filled from JSON or from config rows. ActorStatus is the only type
 * that talks to a service: it serializes itself whole and sends the result to GameService. Config
 * types derived from CModel override SetValueForKey so that semicolon-separated strings become
 * arrays or skill lists before they are stored. The combat types convert between configured
 * defenders (CombatTeamMember), live enemies (CombatEnemyUnit), wire objects (CombatEnemyVO,
 * StageCombatEnemy) and battle layouts (CombatForm, CombatEnemyForm). Final statuses from one
 * combat are turned into the layout for the next one, keeping only units whose hp is above 0. Many
 * getters call DataHelper or JSON.Decode on every read and keep no cached value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Per-player flags that are sent to the server as one JSON document. Refresh always sends every
/// property, so a property added here is included in each update.
/// </summary>
public class ActorStatus
{
    //引导下标
    public int guideIndex { get; set; }
    //弱引导下标
    public List<int> guideWeakIndexList { get; set; }
    //24小时内是否可以获得已进入PVP的经验奖励
    public bool canGetBonusEnterPvpIn24Hours { get; set; }
    //免引导第一次进入英雄界面
    public bool hasShowHeroesViewIntro { get; set; }

    public ActorStatus() { }

    /// <summary>
    /// Sends the whole current object as encoded by ToJson, not only what changed. The service
    /// reply goes to GetRefreshResult, and nothing on this object is updated from that reply.
    /// </summary>
    public void Refresh()
    {
        GameService.ChangeActorStatus(ToJson(this), GetRefreshResult);
    }

    private void GetRefreshResult(ServiceResponse _response)
    {
        GameUtil.CheckResponse(_response, true);
    }

    /// <summary>
    /// ToJson and FromJson are an inverse pair built on JSON.Encode and JSON.Decode. They are
    /// static, so a status can be decoded before any instance exists.
    /// </summary>
    public static string ToJson(ActorStatus _actorStatus)
    {
        return JSON.Encode(_actorStatus);
    }

    public static ActorStatus FromJson(string _str)
    {
        return JSON.Decode<ActorStatus>(_str);
    }
}
public class ActorSubscription : Model
{
    public int iapId { get; set; } //订阅内购ID
    public string subscriptionId { get; set; } //订阅类型ID
    public long activeTime { get; set; } //激活时间
    public long expireTime { get; set; } //过期时间

    public bool freeTrial { get; set; } //是否免费试用中
    public bool expireOverride { get; set; } //过期覆盖

}
/// <summary>
/// 玩家卡池抽英雄结果
/// </summary>
public class ActorSummonHeroResult
{
    public ActorSummonRecord record { get; set; } // 玩家抽卡记录更改
    public ActorHero hero { get; set; } // 玩家抽卡结果
}
/// <summary>
/// 玩家卡池记录
/// </summary>
public class ActorSummonRecord
{
    public int summonFocusId { get; set; } // 玩家抽卡Id
    public int summonCount { get; set; } // 玩家累计抽卡次数
    public IntJsonMap<ActorSummonSet> summonSet { get; set; } // 玩家卡池记录
}
/// <summary>
/// 玩家卡池记录结算结果
/// </summary>
public class ActorSummonSet
{
    public int slot { get; set; } //卡池记录 符合Slot 0.常驻 1.新的 2.旧的
    public int color { get; set; } //颜色
    public int heroId { get; set; } // 英雄Id
    public int star { get; set; } // 英雄星级
    public long actorHeroId { get; set; } // actorHeroId
}
public class ActorTask
{
	public long id { get; set; } //自增ID
	public int actorId { get; set; } //用户ID
	public int taskId { get; set; } //任务ID
	public int status { get; set; } //状态： 0未接取 1已接取 2已完成 -1超时失败
	public long acceptTime { get; set; } //接取时间
	public string progress { get; set; } //进度（complete显示为+完成内嵌为Json字符串）
    /// <summary>
    /// Looked up through DataHelper on each read from the current taskId and never stored, so
    /// changing taskId changes the result.
    /// </summary>
    public Task task { get { return DataHelper.GetTask(taskId); } }
}
public class ActorTaskDashboard
{
    // 玩家激活的任务
	public IntJsonMap<IntJsonMap<ActorTask>> tasks;
    // 玩家所有任务状态
	public IntJsonMap<TimeValue> allTaskStatus;

    /// <summary>
    /// Returns the value stored for taskId in allTaskStatus, or 0 when there is no entry. A missing
    /// task therefore looks the same as one whose stored value is 0. allTaskStatus must be
    /// non-null.
    /// </summary>
    public int GetActorTaskStatusByTaskId(int taskId)
    {
        TimeValue status;
        if (allTaskStatus.TryGetValue(taskId, out status))
        {
            return status.value;
        }
        return 0;
    }
}
public class ActorTimeAttribute : Model
{
    public string code { get; set; }
    public long time { get; set; }
    public long absoluteTime { get; set; }
    public int value { get; set; } 
}
public class Announce
{
	public string channel { get; set; } //消息频道
	public string title { get; set; } //公告标题
	public bool locked { get; set; } //拒绝游客读取
	public string language { get; set; } //使用语言
    public string content { get; set; } //公告内容
}
public class ArenaActor
{
    public ActorInfo actor { get; set; } // 玩家信息
    public int arenaTier { get; set; } // 玩家段位
    public int defenseScore { get; set; } // 玩家防守积分
    public ArenaActorHeroTeam team { get; set; } // 阵容信息

}

public class ArenaActorHero : ActorHero
{

    public int power { get; set; }//英雄战力

    /// <summary>
    /// Maps each entry of skills to the RoleSkill for its category and level. Because Select is
    /// deferred, the DataHelper lookups and the debug logs run each time the result is enumerated,
    /// not when this method is called. An unknown category or level logs a message and yields null,
    /// so the sequence has one element per skill but can contain nulls.
    /// </summary>
    public override IEnumerable<RoleSkill> GetEquipedSkills()     // 英雄装备的全部技能
    {
        return skills.Values.Select((ActorHeroSkill ahs) =>
        {
            var skillCategory = DataHelper.GetRoleSkillCategory(ahs.skillCategoryId);
            if (skillCategory != null)
            {
                var skill = skillCategory.GetSkill(ahs.skillLevel);

                if (skill != null)
                {
                    return skill;
                }
                else
                {
                    Log.Debug(string.Format("skillCategory {0} level {1} not find", ahs.skillCategoryId, ahs.skillLevel));
                    return null;
                }
            }
            Log.Debug(string.Format("skillCategory {0} not find", ahs.skillCategoryId));
            return null;
        });
    }

}

public class ArenaActorHeroTeam
{
    public int power; //BC的时候填充的战斗力
    public IntJsonMap<ArenaActorHero> members { get; set; }//玩家阵容英雄

    /// <summary>
    /// 从ActorHeroTeam中获取CombatForm
    /// </summary>
    /// <returns></returns>
    public CombatForm GetCombatActorHeroForm()
    {
        // Returns null, not an empty form, when there are no members, so callers must check for
        // null.
        if (members == null || members.Count <= 0)
        {
            return null;
        }

        var form = new CombatForm();
        // teamSn is fixed at 0. x and y are never set on the units here, so they stay 0.
        form.teamSn = 0;
        form.form = Utils.Map(members, entry =>
        {
            var member = new CombatFormUnit();
            member.actorId = entry.actorId;
            member.actorHeroId = entry.id;
            // Only the hero id is passed, unlike CombatForm.TransformFromRoleFinalStatus, which
            // also passes the hp and cd carried over from the last fight.
            member.actorHero = StageActorHero.Initialize(entry.id);
            return member;
        });

        return form;
    }
}
public class ArenaActorState
{
    public int actorId { get; set; } //用户ID
    public int seasonId { get; set; } //赛季ID
    public int groupId { get; set; } //组别ID
    public int groupSize { get; set; } //组数量
    public long joinGrouptime { get; set; } //加入组时间
    public int tier { get; set; } //当前段位
    public int preTier { get; set; } //上场段位
    public int attackScore { get; set; } //攻击积分
    public int defenseScore { get; set; } //防御积分
    public int ranking { get; set; } //排名
    public List<ArenaActor> opponents { get; set; } //对手
    public int status { get; set; } //状态：0初始 1匹配中 2已格斗
    public long settleLeftTime { get; set; } //赛季结算剩余时间
}
public class ArenaAtkScore : CModel
{
    public int atkScore { get; set; } //攻击积分
    public string rewardCode { get; set; } //奖励代码
    /// <summary>
    /// Rebuilt through DataHelper from rewardCode on every read. The same holds for rewards in
    /// ArenaDefScore and ArenaGrade.
    /// </summary>
    public List<Reward> rewards { get { return DataHelper.GetRewards(rewardCode); } } //获得奖励
}
public class ArenaDefScore : CModel
{
    public int defScore { get; set; } //防御积分
    public string rewardCode { get; set; } //奖励代码
    public List<Reward> rewards { get { return DataHelper.GetRewards(rewardCode); } } //获得奖励
}
public class ArenaDuelCombatResult
{
    public int status { get; set; } //状态 1玩家赢 2玩家输
    public int scoreChange { get; set; } //积分变化
    public List<Acquisition> rewards { get; set; } //获得奖励
    public ActorArenaDashboard dashboard { get; set; } //斗技场面板
}
public class ArenaDuelCombatStart
{
    public long combatId { get; set; } //战斗ID
    public ArenaDuelMatchOpponent opponent { get; set; } //对手信息
    public CombatInitData initData {get;set;}//战斗初始化数据
}
public class ArenaDuelMatchInfo
{
    public int teamSn { get; set; } // 阵容Sn
    public int teamPower { get; set; } // 阵容战斗力
    public List<ArenaActor> opponents { get; set; } // 对手信息
}
public class ArenaDuelMatchOpponent
{
    public int teamSn { get; set; } // 阵容Sn
    public int teamPower { get; set; } // 阵容战斗力
    public ArenaActor opponent { get; set; } // 对手信息
}
public class ArenaGrade : CModel
{
    public int grade { get; set; } //名次
    public string name { get; set; } //段位名称
    public int gradeUpThree { get; set; } //晋升3级
    public int gradeUpTwo { get; set; } //晋升2级
    public int gradeUpOne { get; set; } //晋升1级
    public int gradeStay { get; set; } //维持1级
    public int gradeDownOne { get; set; } //降低1级
    public string rewardCode { get; set; } //奖励代码
    public List<Reward> rewards { get { return DataHelper.GetRewards(rewardCode); } } //获得奖励
}
public class ArenaSeason : CModel
{
    public int id { get; set; } //赛季ID
    public long beginTime { get; set; } //开始时间
    public long endTime { get; set; } //结束时间
    public int[] bonusHeroes { get; set; } // 斗技场英雄奖励英雄id集

    /// <summary>
    /// The config column is named "bonusHero" (singular) but fills the bonusHeroes array.
    /// FieldTransform.IntArrayTransform splits it at ';'. Any other key goes to the base handler
    /// unchanged.
    /// </summary>
    public override void SetValueForKey(string key, object val)
    {
        if (key == "bonusHero")
        {
            // `as string` gives null when the value is not a string, and that null is what reaches
            // IntArrayTransform.
            string strVal = val as string;
            bonusHeroes = FieldTransform.IntArrayTransform(strVal, ';');
        }
        else
        {
            base.SetValueForKey(key, val);
        }
    }
}
public class Article : IdName
{
	public string resourceCode { get; set; } // 资源代码
    public string description { get; set; } // 描述
    public int type { get; set; } // 类型：0物品 1飞贼
    public int series { get; set; } // 条目系列
    public int vision { get; set; } // 渲染显示
    public int parameters { get; set; } // 调用参数
    public Resource resource { get { return DataHelper.GetResource(resourceCode); } } // 引用资源
}
public class ChainBattleCombatResult : SiteCombatResult
{
    public ActorChainBattleChapter chainBattleChapter { get; set; }

}
public class ChainChallenge : CModel
{
    public int id { get; set; } //挑战ID

    public int chainType { get; set; } //连锁类型 1翼人塔 2龙渊洞窟

    public int sn { get; set; } //序列号

    public string name { get; set; } //挑战名称

    public int worldId { get; set; } //世界ID

    public string resourceCode { get; set; } // 资源代码

    public Resource resource { get { return DataHelper.GetResource(resourceCode); } } // 引用资源
}
public class Chapter : IdName
{
	public int chapterType { get; set; } //章节类型：1普通 2连锁 3试炼
    public int sn { get; set; } //章节排号
    public string title { get; set; } //章节标题
    public string resourceCode { get; set; } //资源代码
    public int worldId { get; set; } //世界ID
    public int chainId { get; set; } //连锁ID
    public string seriesName { get; set; } //连锁章节系列名称
    public int chainLimit { get; set; } //连锁挑战上限
    public string snStr { get; set; } //章节排号字符串显示
    public Resource resource { get { return DataHelper.GetResource(resourceCode); } } //资源
}
/// <summary>
/// 签到
/// </summary>
public class CheckIn : CModel
{
	public int day { get; set; } // 当前月
    public int sn { get; set; } // 签到日
    public string awardCode { get; set; } // 奖励物品
    public int rare { get; set; } // 稀有度
    /// <summary>
    /// Uses only the first reward decoded from awardCode. It is null when the code yields no
    /// rewards, and it is looked up again on every read.
    /// </summary>
    public Reward award { get { return Utils.First(DataHelper.GetRewards(awardCode), null); } } // 奖励物品
}
public class CombatEnemy
{
    public int id { get; set; }//prototype id
    public int instanceId { get; set; }//配置数据中的Id，用于定位战斗结果中这个敌人的血量和能量
    public int teamId { get; set; }//配置数据中的teamId，类比CombatTeamMember
    public int star { get; set; }
    public int level { get; set; }
    public int roleType { get; set; }
    public int grade { get; set; }
    public List<RoleSkill> skills { get; set; } //战斗中的敌人带这个字段，新手引导和BC显示的时候调用这个字段
    public List<RoleSkill> exclusiveSkills { get; set; }//战斗中的敌人使用这个字段，因为exclusiveSkills需要根据star去取，而且和技能等级相关。

}
public class CombatEnemyVO
{
    public int instanceId { get; set; }//配置数据中的Id，用于定位战斗结果中这个敌人的血量和能量
    public int enemyId { get; set; }//prototype id
    public int star { get; set; }
    public int level { get; set; }
    public int grade { get; set; }
    public List<int> Skills { get; set; }// 战斗计算中是Skills，使用这个字段，因为exclusiveSkills需要根据star去取，而且和技能等级相关。

    /// <summary>
    /// Fills this instance and returns it, so a call can be chained onto new CombatEnemyVO(), as
    /// StageCombatEnemy.Initialize does. Skills receives the ids of the regular skills first, then
    /// the ids of the exclusive skills.
    /// </summary>
    public CombatEnemyVO TransformFromCombatEnemy(CombatEnemyUnit unit)
    {
        enemyId = unit.combatEnemy.id;
        instanceId = unit.combatEnemy.instanceId;
        star = unit.combatEnemy.star;
        level = unit.combatEnemy.level;
        grade = unit.combatEnemy.grade;
        Skills = Utils.Map(unit.combatEnemy.skills, s => s.id);
        // Duplicates are kept here. Regular ids [1,2] with exclusive ids [2,3] give [1,2,2,3],
        // unlike CombatTeamMember.skills, which drops repeated ids.
        Skills.AddRange(Utils.Map(unit.combatEnemy.exclusiveSkills, s => s.id));
        return this;
    }

    /// <summary>
    /// 从战斗配置CombatTeamMember生成CombatEnemyVO。
    /// </summary>
    /// <param name="teamMember"></param>
    /// <returns></returns>
    public static CombatEnemyVO TransformFromEnemy(CombatTeamMember teamMember)
    {
        var vo = new CombatEnemyVO();
        var enemy = teamMember.enemy;
        vo.enemyId = enemy.id;
        // Config stores instanceId as a string, so int.Parse throws FormatException for any
        // non-numeric value.
        vo.instanceId = int.Parse(teamMember.instanceId);
        vo.star = teamMember.star;
        vo.level = teamMember.level;
        vo.grade = teamMember.grade;
        // teamMember.skills already merges in the enemy star's exclusive skills with duplicates
        // removed, so no second list is appended as in TransformFromCombatEnemy.
        vo.Skills = Utils.Map(teamMember.skills, s => s.id);
        return vo;
    }

}
public class StageCombatEnemy
{
    public CombatEnemyVO enemy { get; set; }
    public int hp { get; set; }
    public int cd { get; set; }

    /// <summary>
    /// hp and cd default to 0 when the caller does not pass the values carried over from a previous
    /// combat.
    /// </summary>
    public static StageCombatEnemy Initialize(CombatEnemyUnit unit, int hp = 0, int cd = 0)
    {
        var stageEnemy = new StageCombatEnemy();
        var s = new CombatEnemyVO().TransformFromCombatEnemy(unit);
        stageEnemy.enemy = s;
        stageEnemy.hp = hp;
        stageEnemy.cd = cd;
        return stageEnemy;
    }
    /// <summary>
    /// 从战斗配置CombatTeamMember生成StageCombatEnemy。
    /// </summary>
    /// <param name="teamMember"></param>
    /// <param name="hp"></param>
    /// <param name="cd"></param>
    /// <returns></returns>
    public static StageCombatEnemy Initialize(CombatTeamMember teamMember, int hp = 0, int cd = 0)
    {
        var stageEnemy = new StageCombatEnemy();
        var s = CombatEnemyVO.TransformFromEnemy(teamMember);
        stageEnemy.enemy = s;
        stageEnemy.hp = hp;
        stageEnemy.cd = cd;
        return stageEnemy;
    }
}
public class CombatEnemyFormUnit
{
    public int enemyId { get; set; } //prototype id
    public StageCombatEnemy enemy { get; set; }//敌人信息
    public int x { get; set; }
    public int y { get; set; }
}
public class CombatEnemyForm
{
    public List<CombatEnemyFormUnit> form { get; set; }

    /// <summary>
    /// Replaces form with one unit per enemy, in input order, copying each enemy's coordinates.
    /// Returns this so the call can be chained.
    /// </summary>
    public CombatEnemyForm TransformFromCombatEnemies(IEnumerable<CombatEnemyUnit> units)
    {
        form = Utils.Map(units, unit =>
        {
            var s = new CombatEnemyFormUnit();
            s.enemyId = unit.combatEnemy.id;
            s.enemy = StageCombatEnemy.Initialize(unit);
            s.x = unit.x;
            s.y = unit.y;

            return s;
        });
        return this;
    }



    /// <summary>
    /// 从RoleFinalStatus生成CombatEnemyForm
    /// </summary>
    /// <param name="siteId"></param>
    /// <param name="defenseRoleFinalData"></param>
    /// <returns></returns>
    public static CombatEnemyForm TransformFormFromRoleFinalStatus(int siteId, List<CombatRoleFinalStatus> defenseRoleFinalData)
    {
        // Walks the site's configured defenders in config order and looks up each one's final
        // status by matching CombatRoleFinalStatus.id to instanceId. Surviving defenders are
        // rebuilt at their configured x and y with the hp and cd they finished with.
        var form = new CombatEnemyForm();
        form.form = new List<CombatEnemyFormUnit>();

        var site = DataHelper.GetSite(siteId);
        var list = site.defenderTeamMembers;
        for (var i = 0; i < list.Count; i++)
        {
            var t = list[i];
            CombatRoleFinalStatus roleFinalStatus = null; //这个团队成员带给下一次战斗的状态;
            // The loop has no break, so when two statuses share an id the last one wins. Every
            // defender scans the whole status list.
            foreach (var s in defenseRoleFinalData)
            {
                if (s.id == t.instanceId)
                {
                    roleFinalStatus = s;
                }
            }
            // A defender with no status, or with hp 0 or below, is dropped. Defenders A (hp 0) and
            // B (hp 30) give a form holding only B, with hp 30.
            if (roleFinalStatus != null && roleFinalStatus.hp > 0)
            {
                var unit = new CombatEnemyFormUnit();
                // enemyId comes from the final status's prototypeId, while the nested VO takes its
                // enemyId from the configured enemy.
                unit.enemyId = roleFinalStatus.prototypeId;
                unit.enemy = StageCombatEnemy.Initialize(t, roleFinalStatus.hp, roleFinalStatus.cd);
                unit.x = t.x;
                unit.y = t.y;
                form.form.Add(unit);
            }
        }

        return form;

    }


    /// <summary>
    /// 直接从CombatTeamMember生成CombatEnemyForm，sp和hp都用配置的值
    /// </summary>
    /// <param name="siteId"></param>
    /// <returns></returns>
    public static CombatEnemyForm TransFormEnemyFromCombatTeamMembers(int siteId)
    {
        // Every configured defender is included. Initialize is called without hp or cd, so both
        // stay at that method's default of 0.
        var form = new CombatEnemyForm();
        form.form = new List<CombatEnemyFormUnit>();

        var site = DataHelper.GetSite(siteId);
        var list = site.defenderTeamMembers;
        for (var i = 0; i < list.Count; i++)
        {
            var t = list[i];
            var unit = new CombatEnemyFormUnit();
            unit.enemyId = t.enemyId;
            unit.enemy = StageCombatEnemy.Initialize(t);
            unit.x = t.x;
            unit.y = t.y;
            form.form.Add(unit);
        }
        return form;

    }



}
public class CombatEnemyUnit
{
    public CombatEnemy combatEnemy { get; set; }
    public int x { get; set; }
    public int y { get; set; }

    /// <summary>
    /// Reverse of the config mapping: the numeric instanceId becomes a string, and only the regular
    /// skills are copied into customSkills. grade is not assigned and exclusiveSkills is not
    /// copied.
    /// </summary>
    public static CombatTeamMember TransformCombatTeamMember(CombatEnemyUnit combatEnemyUnit)
    {
        var teamMember = new CombatTeamMember();
        teamMember.x = combatEnemyUnit.x;
        teamMember.y = combatEnemyUnit.y;
        teamMember.teamId = combatEnemyUnit.combatEnemy.teamId;
        teamMember.instanceId = combatEnemyUnit.combatEnemy.instanceId.ToString();
        teamMember.enemyId = combatEnemyUnit.combatEnemy.id;
        teamMember.star = combatEnemyUnit.combatEnemy.star;
        teamMember.level = combatEnemyUnit.combatEnemy.level;
        teamMember.customSkills = combatEnemyUnit.combatEnemy.skills;
        return teamMember;
    }
    /// <summary>
    /// Produces one team member per unit, in the same order as the input list.
    /// </summary>
    public static List<CombatTeamMember> TransformCombatTeamMembers(List<CombatEnemyUnit> combatEnemyUnits)

    {
        var teamMemberList = new List<CombatTeamMember>();

        foreach (var cu in combatEnemyUnits)
        {
            var teamMember = TransformCombatTeamMember(cu);
            teamMemberList.Add(teamMember);
        }
        return teamMemberList;

    }

}
public class CombatForm : Model
{
    public int teamSn { get; set; }

    public List<CombatFormUnit> form { get; set; }

    /// <summary>
    /// 从RoleFinalStatus生成CombatForm
    /// </summary>
    /// <param name="siteId"></param>
    /// <param name="attackRoleFinalData"></param>
    /// <returns></returns>
    public static CombatForm TransformFromRoleFinalStatus(int siteId, List<CombatRoleFinalStatus> attackRoleFinalData)
    {
        var form = new CombatForm();
        form.form = new List<CombatFormUnit>();

        var site = DataHelper.GetSite(siteId);
        var baseMap = site.siteMap.attackerBase;

        // baseMapIndex advances for every status, dead or alive, so each survivor keeps the base
        // slot of its position in the list. With statuses [dead, alive], the survivor goes to
        // attackerBase[1]. attackerBase needs at least as many entries as the index of the last
        // survivor plus one.
        var baseMapIndex = 0;
        foreach (var s in attackRoleFinalData)
        {
            if (s.hp > 0)
            {
                var vector7 = baseMap[baseMapIndex];
                var unit = new CombatFormUnit();
                // The id must contain '_'. The part after the first underscore is parsed as the
                // hero id, and an id without '_' throws IndexOutOfRangeException.
                var actorHeroIdStr = s.id.Split('_');
                int actorHeroId = 0;
                if (int.TryParse(actorHeroIdStr[1], out actorHeroId))
                {
                    // actorId is always the local player's, taken from GameData and never from the
                    // status.
                    unit.actorId = GameData.actor.id;
                    unit.actorHeroId = actorHeroId;

                    unit.actorHero = StageActorHero.Initialize(actorHeroId, s.hp, s.cd);
                    unit.x = vector7.x;
                    unit.y = vector7.y;
                }
                // The unit is added even when parsing fails; it then keeps default values and has
                // no hero.
                form.form.Add(unit);
            }
            baseMapIndex += 1;
        }

        return form;

    }

    /// <summary>
    /// 从PlayerPrefs中读取actorHeroTeamMember和siteMap.attackerBase合成队伍战斗布局信息。
    /// </summary>
    /// <param name="chainTeamSn"></param>
    /// <returns></returns>
    public static CombatForm TransformFromLocalChainTeam(int chainTeamSn)
    {
        // x and y are not set for these units, so they stay 0. actorHeroTeam must be non-null,
        // because only its members are checked.
        var actorHeroTeam = LocalChainTeams.GetChainTeamByTeamSn(chainTeamSn);
        if (actorHeroTeam.members == null || actorHeroTeam.members.Count <= 0)
        {
            return null;
        }

        var form = new CombatForm();
        form.teamSn = chainTeamSn;
        form.form = Utils.Map(actorHeroTeam.members, entry =>
        {
            var member = new CombatFormUnit();
            member.actorId = entry.Value.actorId;
            member.actorHeroId = entry.Value.actorHeroId;
            member.actorHero = StageActorHero.Initialize(entry.Value.actorHeroId);
            return member;
        });

        return form;
    }
}
public class CombatFormUnit
{
    public int actorId { get; set; } //用户ID
    public long actorHeroId { get; set; } //玩家英雄ID
    public StageActorHero actorHero { get; set; } //玩家英雄信息;包含hp，cd
    public int x { get; set; } //坐标x
    public int y { get; set; } //坐标y
}
public class CombatReport
{
    public string logicVersion { get; set; } //逻辑版本
    public int reviveCount { get; set; } //复活次数
    public CombatStatus combatStatus { get; set; } //最终结果
    public string[] userOperations { get; set; } // 操作列表
    public string combatInitData { get; set; } //CombatInitData
    public string combatStepList { get; set; } //CombatStep[]
    public Dictionary<string, int> damageReport { get; set; } // 伤害报告

    public List<UserOperation> GetOperationses()
    {
        // Decodes each operation string separately. Calling this throws when userOperations is
        // null.
        return userOperations.Select(JSON.Decode<UserOperation>).ToList();
    }

    /// <summary>
    /// Decodes the stored JSON string again on each access and returns a new object, so changes to
    /// the result are not kept. Hold the value in a local if it is read more than once.
    /// </summary>
    public CombatInitData initData
    {
        get
        {
            return JSON.Decode<CombatInitData>(combatInitData);
        }
    }

}

public class UserOperation
{
    public int sn;
    public Decision decision;

}

public class Decision
{
    public int action;//[0空表示不动作，1移动，2攻击，3使用技能，-1逃跑，-2道具使用，-3切换武器]
    public int moveX;//横坐标跳变数值
    public int moveY;//纵坐标跳变数值
    public int targetX;//目标横坐标
    public int targetY;//目标纵坐标
    public bool useUlt;//true代表使用重力波，否则是轻力波
    public string reserveId;//左下角技能图标调用字段，未来可以进行移动；实际调用的英雄instance_id，发力技能是消耗发力状态
    public string actorId;//生效方instance_id
    public string spaces; // [[21,11],[22,11],[21,12],[22,12]] 指!!发力消耗的!!运力炸弹施放时候炸到的空地坐标；发力技能是声波炸弹，目标地坐标
}
public class CombatRoleFinalStatus
{
    public CombatRoleFinalStatus()
    {

    }

    /// <summary>
    /// Defenders compare this to CombatTeamMember.instanceId. For attackers,
    /// CombatForm.TransformFromRoleFinalStatus reads the hero id from the part after '_'.
    /// </summary>
    public string id { get; set; }//即instanceId

    public int prototypeId { get; set; }// 即ActorHeroId

    public int hp { get; set; }

    public int cd { get; set; }

    public int exp { get; set; }

    public int sp { get; set; }

    public string killBy { get; set; }


}
/// <summary>
/// 战斗场景数据
/// </summary>
public class CombatSceneData : CModel
{
    public int id { get; set; } //战斗场景数据ID
    public string[] weatherScene { get; set; } // 天气场景
    public string[] frontScene { get; set; } // 前景场景
    public string[] midScene { get; set; } // 中景场景
    public string[] behindScene { get; set; } // 背景场景
    public string[] moveScene { get; set; } // 位移场景

    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "weatherScene":
            case "frontScene":
            case "midScene":
            case "behindScene":
            case "moveScene":
                // The five scene keys are converted from ';'-separated text to string arrays
                // before the base class stores them. Every other key passes through unchanged.
                val = FieldTransform.StringArrayTransform(val as string, ';');
                break;
        }
        base.SetValueForKey(key, val);
    }
}

public class CombatStartResult
{
    public long combatId { get; set; } //用户战局ID
    public ActorTimeAttribute stamina { get; set; } //剩余体力
    public CombatInitData initData { get; set; } //战斗初始化数据
}

public class CombatStatus
{
    public bool over { get; set; } //是否结束
    public int status { get; set; } //战局状态： 1win 2lost 3escape 
    public int roundUsed { get; set; } //使用回合
    public List<CombatRoleFinalStatus> attackTeam { get; set; } //玩家小队状态:末位设置时不生效
    public List<CombatRoleFinalStatus> defenseTeam { get; set; } //敌方小队状态:末位设置时不生效
}
public class CombatTeamMember : CModel
{
    public int teamId { get; set; } //队伍ID
    public String instanceId { get; set; } //敌军ID
    public int enemyId { get; set; } //原型ID
    public int star { get; set; } //星级
    public int level { get; set; } //等级
    public int grade { get; set; } //境界
    public List<RoleSkill> customSkills { get; set; } //技能
    public String skillId { get; set; }//技能原始代码

    public int sn { get; set; } //出场顺序
    public int round { get; set; } //回合出现

    public int summon { get; set; } //召唤 -1为适用大关卡的boss，是战斗结束后再出现，不计入sn，敌人初始中为false

    public int x { get; set; } //位置x
    public int y { get; set; } //位置y

    /// <summary>
    /// The "skillId" column fills only customSkills, so the skillId property itself is not set by
    /// this override.
    /// </summary>
    public override void SetValueForKey(string key, object val)
    {
        switch (key)
        {
            case "skillId":
                customSkills = FieldTransform.SkillsTransform(val as string);
                break;
            default:
                base.SetValueForKey(key, val);
                break;
        }

    }

    public Enemy enemy { get { return DataHelper.GetEnemy(enemyId); } }
    /// <summary>
    /// Builds a new list on every read: a copy of customSkills, then each exclusive skill of this
    /// enemy at this star whose id is not already present. Custom [10,11] with exclusive [11,12]
    /// gives [10,11,12]. customSkills and the looked-up star entry must both be non-null.
    /// </summary>
    public List<RoleSkill> skills
    {
        get
        {
            var list = new List<RoleSkill>(customSkills);
            var enemyStar = DataHelper.GetEnemyStar(enemyId, star);
            foreach (var es in enemyStar.exclusiveSkills)
            {
                if (list.All(skill => skill.id != es.id))
                {
                    list.Add(es);
                }
            }
            return list;
        }
    }
}



public class CombatTeamMemberStates : Model
{
    public int instanceId { get; set; }
    public int hp { get; set; }
    public int cd { get; set; }
}
