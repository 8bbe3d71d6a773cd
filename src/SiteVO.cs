/*
 * Builds display models for campaign sites from static site data and the player's progress. SiteVO
 * holds the site's ids, status, stamina cost and enemy roster. Its factories copy fields from a
 * Site, look up the chapter for its serial number, turn each defender into a MemberVO while
 * tracking the highest enemy level and star, and sort the roster. SiteDetailVO adds rewards,
 * victory-condition texts and a round limit, TrainingSiteDetailVo builds its roster from enemy
 * units passed in, and CostVO and MemberVO are small records the others share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class SiteVO
{
	public SiteVO()
	{
	}

	/// <summary>
	/// 静态创建 VO
	/// </summary>
	public SiteVO(int siteId, int sn, int status, int chapterId, int chapterSn, int staminaCost, int requiredLevel)
	{
		this.siteId = siteId;
		this.sn = sn;
		this.status = status;
		this.chapterId = chapterId;
		this.chapterSn = chapterSn;
		// requiredLevel is stored as enemyLevel. Name, description, type, members and costVo keep
		// their defaults.
		this.enemyLevel = requiredLevel;
	}

	public int siteId { get; set; }
	public int sn { get; set; }
	public string name { get; set; }
	public string description { get; set; }
	public int status { get; set; }
	public int chapterId { get; set; }
	public int chapterSn { get; set; }
	public int enemyLevel { get; set; }
	public string skeletonData { get; set; }
	public int type { get; set; }

	public List<MemberVO> members { get; set; }
	public int maxEnemyLevel { get; set; }
	public int maxEnemyStar { get; set; }

	public CostVO costVo { get; set; }
	public int diff { get; set; }

	//从战役站点数据生成数据模型
	public static SiteVO TransformSite(Site site)
	{
		SiteVO vo = new SiteVO();
		vo.siteId = site.id;
		vo.sn = site.sn;
		vo.name = site.name;
		vo.chapterId = site.chapterId;
		Chapter chapter = DataHelper.GetChapter(vo.chapterId);
		vo.chapterSn = chapter.sn;
		// -1 is the status when no player record has been applied; TransformActorSite and Update
		// replace it with the server value.
		vo.status = -1;
		vo.enemyLevel = 3;
		vo.costVo = CostVO.Initialize(site.consumeStamina, "icon_stamina");
		CombatTeamMember firstmember = Utils.First<CombatTeamMember>(site.defenderTeamMembers, null);
		// skeletonData falls back to null when no first member is returned.
		vo.skeletonData = firstmember == null ? null : firstmember.enemy.resource.animation;
		vo.type = chapter.chapterType;
		List<CombatTeamMember> defendTeams = site.defenderTeamMembers;
		vo.members = new List<MemberVO>();
		vo.diff = site.siteDifficult;
		vo.description = site.description;
		// maxEnemyLevel and maxEnemyStar start at 0 and rise to the largest values seen. For
		// defender levels 3, 7 and 5, maxEnemyLevel ends at 7.
		defendTeams.ForEach(delegate(CombatTeamMember member)
		{
			MemberVO memberVo = MemberVO.Initialize(member);
			if (member.level > vo.maxEnemyLevel)
			{
				vo.maxEnemyLevel = member.level;
			}
			if (member.star > vo.maxEnemyStar)
			{
				vo.maxEnemyStar = member.star;
			}
			vo.members.Add(memberVo);
		});

		vo.SortMember(vo.members);
		return vo;
	}

	//内含服务器返回的状态字段。分析数据时是判断状态的依据。
	public static SiteVO TransformActorSite(ActorSite actorSite)
	{
		// Reuses TransformSite for every static field, then replaces its -1 status with the
		// server's status.
		SiteVO vo = TransformSite(actorSite.site);
		vo.status = actorSite.status;
		return vo;
	}

	//扫荡数据
	public static SiteVO Initialize(Site site, int type)
	{
		SiteVO vo = new SiteVO();
		vo.siteId = site.id;
		vo.sn = site.sn;
		vo.status = -1;
		vo.name = site.name;
		vo.type = type;
		// Indexes the first defender directly, so the site needs at least one defender or the List
		// indexer throws ArgumentOutOfRangeException.
		vo.skeletonData = site.defenderTeamMembers[0].enemy.resource.animation;
		vo.description = site.description;
		vo.costVo = CostVO.Initialize(site.consumeStamina, "icon_stamina");
		vo.chapterId = site.chapterId;
		vo.diff = site.siteDifficult;
		Chapter chapter = DataHelper.GetChapter(vo.chapterId);
		vo.chapterSn = chapter.sn;
		List<CombatTeamMember> defendTeams = site.defenderTeamMembers;
		vo.members = new List<MemberVO>();
		defendTeams.ForEach(delegate(CombatTeamMember member)
		{
			MemberVO memberVo = MemberVO.Initialize(member);
			if (member.level > vo.maxEnemyLevel)
			{
				vo.maxEnemyLevel = member.level;
			}
			if (member.star > vo.maxEnemyStar)
			{
				vo.maxEnemyStar = member.star;
			}
			vo.members.Add(memberVo);
		});
		vo.SortMember(vo.members);
		return vo;
	}

	/// <summary>
	/// Sorts members by level, lowest first, then by star within equal levels. As (level, star)
	/// pairs, (5,2), (5,1) and (3,4) become (3,4), (5,1), (5,2). List.Sort is not stable, so
	/// members equal on both keys have no guaranteed order.
	/// </summary>
	void SortMember(List<MemberVO> vos)
	{
		vos.Sort((a, b) =>
		{
			if (a.level.CompareTo(b.level) != 0)
			{
				return a.level.CompareTo(b.level);
			}
			return a.star.CompareTo(b.star);
		});
	}

	/// <summary>
	/// 更新站点数据
	/// </summary>
	public void Update(ActorSite actorSite)
	{
		this.status = actorSite.status;
	}
}

public class SiteDetailVO : SiteVO
{
	public SiteDetailVO()
	{
	}

	public List<AwardVO> rewardList { get; protected set; }

	public List<string> victoryConditions { get; protected set; }

	public int roundLimit { get; protected set; }

	public static SiteDetailVO Initialize(int siteId)
	{
		//数据
		Site site = DataHelper.GetSite(siteId);
		SiteDetailVO vo = new SiteDetailVO();
		Chapter chapter = DataHelper.GetChapter(site.chapterId);
		ActorChapter actorChapter = GameData.actor.GetActorChapter(chapter.chapterType, chapter.sn);
		// Status comes from the player's chapter record, keyed by the site's sn. It falls back to
		// -1 when either the chapter or the site entry is missing.
		if (actorChapter != null)
		{
			ActorSite actorSite;
			if (actorChapter.sites.TryGetValue(site.sn, out actorSite))
			{
				vo.status = actorSite.status;
			}
			else
			{
				vo.status = -1;
			}

		}
		else
		{
			vo.status = -1;
		}
		vo.siteId = site.id;
		vo.name = site.name;
		vo.description = site.description;
		vo.sn = site.sn;
		vo.type = site.siteType;
		// roundLimit must be set before the loop below, because the KillLimit text is built with
		// it.
		vo.roundLimit = site.roundLimit;
		vo.chapterId = site.chapterId;
		vo.chapterSn = chapter.sn;
		List<Reward> rewards = site.GetRewards();
		vo.rewardList = new List<AwardVO>();
		rewards.ForEach((reward) =>
		{
			AwardVO a = AwardVO.Initialize(reward);
			vo.rewardList.Add(a);
		});
		vo.costVo = CostVO.Initialize(site.consumeStamina, "icon_stamina");

		string[] staff = site.model.Split(';');
		vo.victoryConditions = new List<string>();
		// Starting at index 1 means the first part of model is never shown. For model
		// "A;KillLimit;B", the conditions are the KillLimit text filled with roundLimit, then the
		// text for B.
		for (int i = 1; i < staff.Length; i++)
		{
			string text;
			// 只有击破限定回合数条件时才显示数量
			if (staff[i] == "KillLimit")
			{
				text = Game.LOC_TEXT(staff[i], vo.roundLimit);
			}
			else
			{
				text = Game.LOC_TEXT(staff[i]);
			}

			vo.victoryConditions.Add(text);
		}

		//成员， 2.0 敌人数据现在初始化于官方的数据，不需要服务器推送，
		List<CombatTeamMember> defendTeams = site.defenderTeamMembers;
		vo.members = new List<MemberVO>();
		// Unlike the SiteVO factories, this one never calls SortMember, so members stay in
		// defender-list order.
		defendTeams.ForEach(delegate(CombatTeamMember member)
		{
			MemberVO memberVo = MemberVO.Initialize(member);
			if (member.level > vo.maxEnemyLevel)
			{
				vo.maxEnemyLevel = member.level;
			}
			if (member.star > vo.maxEnemyStar)
			{
				vo.maxEnemyStar = member.star;
			}
			vo.members.Add(memberVo);
		});
		return vo;
	}

	/// <summary>
	/// Lightweight variant: only type comes from the site data, name and description come from the
	/// caller, and every other field keeps its default.
	/// </summary>
	public static SiteDetailVO Initialize(int siteId, string name, string description)
	{
		SiteDetailVO siteVo;
		Site site = DataHelper.GetSite(siteId);
		siteVo = new SiteDetailVO
		{
			type = site.siteType,
			name = name,
			description = description
		};

		return siteVo;
	}
}

public class CostVO
{
	public CostVO()
	{
	}

	public int amount { get; private set; }
	public string icon { get; private set; }

	public static CostVO Initialize(int amount, string iconName)
	{
		CostVO costVo;
		costVo = new CostVO
		{
			amount = amount,
			icon = iconName
		};
		return costVo;
	}
}

public class MemberVO
{
	public MemberVO()
	{
	}

	public int id { get; set; }
	public int star { get; set; }
	public int level { get; set; }
	public int roleType { get; set; }
	public string weaponIcon { get; set; }

	public static MemberVO Initialize(CombatTeamMember member)
	{
		MemberVO memberVo = new MemberVO();
		memberVo.id = member.enemy.id;
		memberVo.level = member.level;
		memberVo.star = member.star;
		// The weapon icon is read through the enemy's weapon resource, so enemy, its roleWeapon
		// and that resource must all be set.
		memberVo.weaponIcon = member.enemy.roleWeapon.resource.icon1;
		memberVo.roleType = member.enemy.roleType;
		return memberVo;
	}

	/// <summary>
	/// Level and star come from the unit, while id, weapon icon and role type come from the enemy
	/// record looked up by the unit's enemy id.
	/// </summary>
	public static MemberVO Initialize(CombatEnemyUnit unit)
	{
		MemberVO memberVO = new MemberVO();
		memberVO.level = unit.combatEnemy.level;
		memberVO.star = unit.combatEnemy.star;
		Enemy enemy = DataHelper.GetEnemy(unit.combatEnemy.id);
		memberVO.weaponIcon = enemy.roleWeapon.resource.icon1;
		memberVO.roleType = enemy.roleType;
		memberVO.id = enemy.id;
		return memberVO;
	}
}

public class TrainingSiteDetailVo : SiteDetailVO
{
	public TrainingSiteDetailVo() : base()
	{

	}

	public List<CombatEnemyUnit> enemyUnits { get; set; }

	public static TrainingSiteDetailVo Initialize(int siteId, List<CombatEnemyUnit> units)
	{
		Site site = DataHelper.GetSite(siteId);
		TrainingSiteDetailVo vo = new TrainingSiteDetailVo();
		vo.siteId = site.id;
		vo.name = site.name;
		vo.description = site.description;
		vo.sn = site.sn;
		vo.chapterId = site.chapterId;
		Chapter chapter = DataHelper.GetChapter(site.chapterId);
		vo.chapterSn = chapter.sn;
		vo.type = site.siteType;
		List<Reward> rewards = site.GetRewards();
		vo.rewardList = new List<AwardVO>();
		rewards.ForEach((reward) =>
		{
			AwardVO a = AwardVO.Initialize(reward);
			vo.rewardList.Add(a);
		});
		vo.costVo = CostVO.Initialize(site.consumeStamina, "icon_stamina");

		string[] staff = site.model.Split(';');
		vo.victoryConditions = new List<string>();
		for (int i = 1; i < staff.Length; i++)
		{
			// Stores the raw condition keys, without the localization that SiteDetailVO.Initialize
			// applies.
			vo.victoryConditions.Add(staff[i]);
		}
		vo.roundLimit = site.roundLimit;

		//成员， 2.0 敌人数据现在初始化于官方的数据，不需要服务器推送，
		vo.members = new List<MemberVO>();
		units.ForEach(delegate(CombatEnemyUnit unit)
		{
			MemberVO memberVO = MemberVO.Initialize(unit);
			vo.members.Add(memberVO);
		});
		vo.enemyUnits = units;
		// Max throws InvalidOperationException on an empty sequence, so units must hold at least
		// one unit.
		vo.maxEnemyLevel = units.Select(t => t.combatEnemy.level).Max();
		vo.maxEnemyStar = units.Select(t => t.combatEnemy.star).Max();
		return vo;
	}
}
