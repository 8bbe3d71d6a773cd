/*
 * Builds the view objects for story chapters and the parameters passed between story screens.
 * ChapterVO converts a Chapter definition, and optionally the actor's progress on it, with status
 * -1 until progress is applied. SpecialChapterVO and ChainChapterVO hide its static converters to
 * add an end time, an image fallback, and a chain's sorted site details. StoryVO gathers chapter,
 * site and unlock positions through several Initialize overloads, then setter calls add rewards,
 * tips and flags. CheckInVO wraps one daily check-in entry with its status and reward.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using JsonFx.Json;
public class ChapterVO
{
    public ChapterVO()
    {

    }

    public int worldId { get; set; }

	public int chapterType { get; set; }
	
	public int sn { get; set; }

	public string snStr { get; set; }

	public int status { get; set; }


	public int chapterId { get; set; }

	public string imageName { get; set; }

	public string title { get; set; }

	public string chapterName { get; set; }

	public string prefabName { get; set; }

	public string seriesName { get; set; }

	public List<SiteVO> siteVos { get; set; }


    /// <summary>
    /// Copies definition fields only. imageName, prefabName and siteVos stay unset, and status -1
    /// marks that no actor progress has been applied.
    /// </summary>
    public static ChapterVO TransformChapter(Chapter chapter)
    {
        ChapterVO chapterVO = new ChapterVO();
        chapterVO.worldId = chapter.worldId;
        chapterVO.sn = chapter.sn;
        chapterVO.snStr = chapter.snStr;
        chapterVO.chapterType = chapter.chapterType;
        chapterVO.chapterId = chapter.id;
        chapterVO.title = chapter.title;
        chapterVO.chapterName = chapter.name;
        chapterVO.seriesName = chapter.seriesName;
        chapterVO.status = -1;

        return chapterVO;
    }

    public static ChapterVO TransformActorChapter(ActorChapter actorChapter)
    {
        // Starts from the definition, then takes status from the progress and builds one SiteVO
        // per actor site, in the dictionary's enumeration order.
        ChapterVO chapterVO = TransformChapter(actorChapter.chapter);

        chapterVO.status = actorChapter.status;

        Dictionary<int, ActorSite> actorSites = actorChapter.sites;

        List<SiteVO> siteVos = new List<SiteVO>();

        foreach (KeyValuePair<int, ActorSite> kv in actorSites)
        {

            SiteVO siteVO = SiteVO.TransformActorSite(kv.Value);

            siteVos.Add(siteVO);
        }

        chapterVO.siteVos = siteVos;

        return chapterVO;
    }

    /// <summary>
    /// Unlike TransformChapter, sets prefabName from the chapter's resource image, so resource must
    /// exist. It also starts with an empty site list instead of null.
    /// </summary>
    public static ChapterVO Initialize(Chapter chapter)
    {
        return new ChapterVO()
        {
            chapterId = chapter.id,
            worldId = chapter.worldId,
            chapterType = chapter.chapterType,
            title = chapter.title,
            chapterName = chapter.name,
            sn = chapter.sn,
            snStr = chapter.snStr,
            status = -1,
            prefabName = chapter.resource.image,
            seriesName = chapter.seriesName,
            siteVos = new List<SiteVO>()
        };
    }

    /// <summary>
    /// Changes only status, leaves siteVos untouched, and returns this for chaining.
    /// </summary>
    public ChapterVO Update(ActorChapter actorChapter)
    {
        status = actorChapter.status;
        return this;
    }
}

public class SpecialChapterVO : ChapterVO
{
    public SpecialChapterVO()
    {

    }

    /// <summary>
    /// TransformChapter sets it to 0.
    /// </summary>
    public long endTime;

    public static SpecialChapterVO TransformChapter(Chapter chapter)
    {
        SpecialChapterVO specialChapterVO = new SpecialChapterVO();
        specialChapterVO.sn = chapter.sn;
        specialChapterVO.snStr = chapter.snStr;
        specialChapterVO.worldId = chapter.worldId;
        specialChapterVO.chapterId = chapter.id;
        specialChapterVO.chapterType = chapter.chapterType;
        specialChapterVO.title = chapter.title;
        specialChapterVO.chapterName = chapter.name;
        specialChapterVO.seriesName = chapter.seriesName;
        specialChapterVO.status = -1;
        specialChapterVO.endTime = 0;

        // Chapters without resource data fall back to a fixed image name.
        if (chapter.resource != null)
        {
            specialChapterVO.imageName = chapter.resource.image;
        }
        else {
            specialChapterVO.imageName = "chapter_8001";
        }

        return specialChapterVO;
    }

    /// <summary>
    /// Static and declared new, so only calls written against SpecialChapterVO reach this version;
    /// calls through ChapterVO run the base converter.
    /// </summary>
    public new static SpecialChapterVO TransformActorChapter(ActorChapter actorChapter)
    {
        SpecialChapterVO specialChapterVO = TransformChapter(actorChapter.chapter);

        specialChapterVO.status = actorChapter.status;

        Dictionary<int, ActorSite> actorSites = actorChapter.sites;

        List<SiteVO> siteVos = new List<SiteVO>();

        foreach (KeyValuePair<int, ActorSite> kv in actorSites)
        {

            SiteVO siteVO = SiteVO.TransformActorSite(kv.Value);

            siteVos.Add(siteVO);
        }

        specialChapterVO.siteVos = siteVos;

        return specialChapterVO;
    }
}

public class ChainChapterVO : ChapterVO
{
    public ChainChapterVO()
    {

    }

	public int chainId;

	public int chainLimit;
    public int chainType;
    /// <summary>
    /// Site details of the chain's chapter, sorted by ascending sn. The getters below read its
    /// first or last entry.
    /// </summary>
    public List<SiteDetailVO> siteDetailVOList;

    public static ChainChapterVO TransformChapter(Chapter chapter)
    {
        ChainChapterVO chainChapterVO = new ChainChapterVO();

        chainChapterVO.chapterId = chapter.id;
        chainChapterVO.sn = chapter.sn;
        chainChapterVO.snStr = chapter.snStr;
        chainChapterVO.worldId = chapter.worldId;
        chainChapterVO.chapterType = chapter.chapterType;
        chainChapterVO.title = chapter.title;
        chainChapterVO.chapterName = chapter.name;
        chainChapterVO.seriesName = chapter.seriesName;
		chainChapterVO.chainId = chapter.chainId;

        // chainType comes from the chain challenge found by the chapter's chainId.
        ChainChallenge model = DataHelper.GetChainChallenge(chainChapterVO.chainId);
        chainChapterVO.chainType = model.chainType;
        chainChapterVO.siteDetailVOList = SetSiteDetailVoList(chapter);
        chainChapterVO.chainLimit = chapter.chainLimit;
        if (chapter.resource != null)
        {
            chainChapterVO.imageName = chapter.resource.image;
        }
        else {
            chainChapterVO.imageName = "chapter_8001";
        }

        return chainChapterVO;
    }

    /// <summary>
    /// Builds one SiteDetailVO per site of the chapter and sorts them by sn. For example, sites
    /// with sn 3, 1, 2 end up as 1, 2, 3, so index 0 is the first site and the last index is the
    /// final site.
    /// </summary>
    private static List<SiteDetailVO> SetSiteDetailVoList(Chapter chapter)
    {
        List<SiteDetailVO> voList = new List<SiteDetailVO>();
        Dictionary<int, Site> sites = DataHelper.GetChapterSites(chapter.id);
        List<Site> siteLIst = sites.Values.ToList();

        for (int i = 0; i < siteLIst.Count; i++)
        {
            SiteDetailVO vo = SiteDetailVO.Initialize(siteLIst[i].id);
                voList.Add(vo);
        }

        voList.Sort((SiteDetailVO vo1, SiteDetailVO vo2) =>
        {
            return vo1.sn.CompareTo(vo2.sn);
        });

        return voList;
    }

    public static new ChainChapterVO TransformActorChapter(ActorChapter actorChapter)
    {
        // Unlike the base converter, builds no siteVos from actor sites; only status is taken from
        // the progress.
        ChainChapterVO chainChapterVO = TransformChapter(actorChapter.chapter);

        chainChapterVO.status = actorChapter.status;

        return chainChapterVO;
    }

    /// <summary>
    /// The rewards shown for the chain are those of its last site; null when there are no site
    /// details.
    /// </summary>
    public List<AwardVO> GetAwardVOs()
    {
        if (!Utils.IsEmpty(siteDetailVOList))
        {
            SiteDetailVO siteDetailVO = siteDetailVOList[siteDetailVOList.Count - 1];
            List<AwardVO> awardVOs = siteDetailVO.rewardList;
            return awardVOs;
        }
        return null;
    }

    /// <summary>
    /// The cost is taken from the first site; null when there are no site details.
    /// </summary>
    public CostVO GetChainCostVO()
    {
        if (!Utils.IsEmpty(siteDetailVOList))
        {
            SiteDetailVO siteDetailVO = siteDetailVOList[0];
            return siteDetailVO.costVo;
        }

        return null;

    }

    public int GetFirstMaxLevel()
    {
        int maxLevel = 0;

        return maxLevel;
    }

    public int GetFirstMaxStar()
    {
        int maxStar = 0;

        return maxStar;
    }

    public SiteDetailVO GetFirstSiteDetailVO()
    {
        if (!Utils.IsEmpty(siteDetailVOList))
        {
            return siteDetailVOList[0];
        }
        return null;
    }

    /// <summary>
    /// Requires a non-empty siteDetailVOList, since it reads the last entry directly.
    /// </summary>
    public bool CheckLastChainSite(int siteId)
    {
        SiteDetailVO siteDetailVO = siteDetailVOList[siteDetailVOList.Count - 1];
        if (siteDetailVO.siteId == siteId)
        {
            return true;
        }
        return false;
    }



}

/// <summary>
/// 闯关入参
/// </summary>
public class StoryVO
{

    public int chapterId { get; set; }
    public int siteId { get; set; }//siteId

    public int worldId { get; set; }//worldId

    public int model { get; set; }//chapterType

    public int sn { get; set; }//chapter sn

    public bool showDetail { get; set; }//return action

    public int status { get; set; }// status

    /// <summary>
    /// Sn of the actor's last unlocked chapter of this model; 1 when the actor has none.
    /// </summary>
    public int openedChapterSn { get; set; }


    /// <summary>
    /// Sn of the highest opened site in the current chapter; 0 when none is found.
    /// </summary>
    public int openedSiteSn
    {
        get;
        set;
    }
    public int siteSn
    {
        get;
        set;
    }



    /// <summary>
    /// Replaced with a new list by each InitializeCombatAcquisition call.
    /// </summary>
    public List<AwardVO> awardVos;

    public List<string> tipList { get; set; }
    public bool showGuideScore { get; set; }

    public GameFunction gameFunction { get; set; }

    public bool newDiffOpen { get; set; }


    /// <summary>
    /// Dashbroad
    /// </summary>
    /// <returns>The initialize.</returns>
    public static StoryVO Initialize()
    {
        return new StoryVO();
    }
    /// <summary>
    /// SelectHero Story Initialize, Detail params is empty
    /// </summary>
    public static StoryVO Initialize(int model, int sn)
    {
        // Only model and sn are meaningful here; worldId is set to 0 and the site fields keep
        // their defaults.
        StoryVO storyVo = new StoryVO();
        storyVo.worldId = 0;
        storyVo.model = model;
        storyVo.sn = sn;
        return storyVo;
    }
    /// <summary>
    /// DashBoard Story Initialize, Detail params is error
    /// </summary>
    public static StoryVO Initialize(int id, int model, int sn)
    {
        StoryVO storyVo = new StoryVO();
        storyVo.worldId = id;
        storyVo.model = model;
        storyVo.sn = sn;

        // Takes the highest key of the chapter's site dictionary. For example, keys 1, 2 and 5
        // give openedSiteSn 5; without sites it stays 0.
        ActorChapter chapter = GameData.actor.GetActorChapter(model, sn);
        if (chapter != null && chapter.sites != null && chapter.sites.Count > 0)
        {
            int maxSiteSn = 0;
            foreach (KeyValuePair<int, ActorSite> item in chapter.sites)
            {
                if (maxSiteSn < item.Key)
                {
                    maxSiteSn = item.Key;
                }
            }
            storyVo.openedSiteSn = maxSiteSn;
        }

        List<ActorChapter> cs = GameData.actor.GetActorChapters(model);
        // Uses the sn of the list's last chapter; an empty list gives 1.
        storyVo.openedChapterSn = Utils.IsEmpty(cs) ? 1 : cs.Last().chapter.sn;
        return storyVo;
    }

    /// <summary>
    /// Select myth
    /// </summary>
    public static StoryVO Initialize(int id, int model, int sn, bool showDetail)
    {
        StoryVO storyVo = new StoryVO();
        storyVo.worldId = id;
        storyVo.model = model;
        storyVo.sn = sn;
        storyVo.showDetail = showDetail;
        return storyVo;
    }
    /// <summary>
    /// DashBoard Enter Detail, SelectSite Initialize, Detail params existed
    /// </summary>
    public static StoryVO Initialize(Site site, bool showDetail = false)
    {
        Chapter chapter = site.chapter;
        ActorSite actorSite = GameData.actor.GetActorSite(site.id);

		// Chapters are looked up by site.siteType here, while the opened site below uses
		// chapter.chapterType.
		List<ActorChapter> actorChapters = GameData.actor.GetActorChapters (site.siteType);

        StoryVO storyVo = new StoryVO();
        storyVo.chapterId = chapter.id;
        storyVo.siteId = site.id;
        storyVo.worldId = chapter.worldId;
        storyVo.model = chapter.chapterType;
        storyVo.sn = chapter.sn;
        storyVo.siteSn = site.sn;

        // -1 when the actor has no record for this site.
        storyVo.status = actorSite == null ? -1 : actorSite.status;

		storyVo.openedChapterSn = (actorChapters == null || actorChapters.Count <= 0) ? 1 : actorChapters.Last().chapter.sn;

        ActorChapter lastActorChapter = GameData.actor.GetActorChapter(chapter.chapterType, chapter.sn);
        if (lastActorChapter != null && lastActorChapter.sites != null && lastActorChapter.sites.Count > 0)
        {
            // Uses the last entry the sites dictionary enumerates, and that site's own sn, unlike
            // the key maximum used by Initialize(int, int, int).
            KeyValuePair<int, ActorSite> lastKvSite = lastActorChapter.sites.Last();
            ActorSite lastActorSite = lastKvSite.Value;
            storyVo.openedSiteSn = lastActorSite.site.sn;
        }
        storyVo.showDetail = showDetail;
        return storyVo;
    }

    public void UpdateOpenedChapterSn() 
    {
        List<ActorChapter> cs = GameData.actor.GetActorChapters(model);
        // Recomputes openedChapterSn with the same rule as the constructors, from the actor's
        // current chapter list.
        openedChapterSn = (cs == null || cs.Count <= 0) ? 1 : cs.Last().chapter.sn;
    }
    /// <summary>
    /// 主线结算界面显示
    /// </summary>
    public static StoryVO Initialize(Chapter chapter)
    {
        StoryVO storyVo = new StoryVO();
        storyVo.chapterId = chapter.id;
        storyVo.worldId = chapter.worldId;
        storyVo.model = chapter.chapterType;
        storyVo.sn = chapter.sn;
        return storyVo;
    }

    public static StoryVO Initialize(int chapterId)
    {
        // Gives the same fields as Initialize(Chapter), after looking the chapter up by id in the
        // static data.
        Chapter chapter = DataHelper.GetChapter(chapterId);

        StoryVO storyVo = new StoryVO();
        storyVo.chapterId = chapter.id;
        storyVo.worldId = chapter.worldId;
        storyVo.model = chapter.chapterType;
        storyVo.sn = chapter.sn;
        return storyVo;
    }

    public static StoryVO Initialize(Chapter chapter, int siteId, bool showDetail)
    {
        StoryVO storyVo = new StoryVO();
        storyVo.chapterId = chapter.id;
        storyVo.worldId = chapter.worldId;
        storyVo.model = chapter.chapterType;
        storyVo.sn = chapter.sn;
        storyVo.siteId = siteId;
        storyVo.showDetail = showDetail;
        return storyVo;
    }

    public void UpdateSiteStatus()
    {
        // siteId must already be set; status becomes -1 when the actor has no record for the site.
        ActorSite actorSite = GameData.actor.GetActorSite(siteId);

        status = actorSite == null ? -1 : actorSite.status;
    }

    /// <summary>
    /// Replaces awardVos with one AwardVO per acquisition, in the given order, and returns this. An
    /// empty list gives an empty awardVos, not null; the argument itself must not be null.
    /// </summary>
    public StoryVO InitializeCombatAcquisition(List<Acquisition> acquisitions)
    {
        awardVos = new List<AwardVO>();
        if (acquisitions.Count > 0)
        {
            acquisitions.ForEach((Acquisition acquisition) => {
                awardVos.Add(AwardVO.Initialize(acquisition));
            });
        }

        return this;
    }

    public StoryVO InitializeCombatAcquisition(SiteCombatResult result)
    {
        // Rewards come before bonus entries. Either may be null and is then skipped; for example,
        // 2 rewards and 1 bonus give 3 AwardVOs in that order.
        List<Acquisition> allAcquisitions = new List<Acquisition>();
        if(result.rewards != null)
        {
            allAcquisitions.AddRange(result.rewards);
        }
        if (result.bonus != null)
        {
            allAcquisitions.AddRange(result.bonus);
        }

        awardVos = new List<AwardVO>();
        if (allAcquisitions.Count > 0)
        {
            allAcquisitions.ForEach((Acquisition acquisition) => {
                awardVos.Add(AwardVO.Initialize(acquisition));
            });
        }

        return this;
    }


    public void SetStoryShowTips(List<string> tips)
    {
        // Stores the caller's list itself, so later changes to that list show through.
        this.tipList = tips;
    }

    public void SetStoryShowUnlockMessage(GameFunction gf)
    {
        this.gameFunction = gf;
    }

    public void SetShowGuideScore(bool isShow)
    {
        this.showGuideScore = isShow;
    }

    public void SetNewDiffOpened(bool opened)
    {
        this.newDiffOpen = opened;
    }

}

public class CheckInVO
{
    public CheckInVO()
    {

    }

    public int checkDay { get; set; }

    public int sn { get; set; }

    public int status { get; set; }

    public AwardVO award { get; set; }

    /// <summary>
    /// status comes from the caller rather than from the check-in entry; the reward is converted to
    /// an AwardVO.
    /// </summary>
    public static CheckInVO TransformCheckIn(CheckIn checkIn, int status)
    {
        CheckInVO checkInVO = new CheckInVO();
        checkInVO.checkDay = checkIn.day;
        checkInVO.status = status;
        checkInVO.sn = checkIn.sn;
        checkInVO.award = AwardVO.Initialize(checkIn.award);
        return checkInVO;
    }
}
