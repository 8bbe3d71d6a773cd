/*
 * Supplies lists of special-story chapters and sites, and passes chapter change notices on to
 * listeners. It registers for one notification and raises SpecialChapterChanged when that notice
 * arrives. The list methods read static data from DataHelper and actor progress from
 * GameData.actor, and convert both into view objects. GetSpecialSiteVos merges the two sources,
 * hides sites with a negative status, and orders the result by sn, highest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialStoryViewModel : ViewModel
{
    public event Action SpecialChapterChanged;

    public SpecialStoryViewModel()
    {
    }

    public override string[] InterestedNotifications()
    {
        // The returned array holds only this name and does not include the base class's names.
        return new string[] {"ACTOR_SPECIAL_CHAPTER_CHANGED"};
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
        string name = notice.Name;
        if ((name != null) && (name == "ACTOR_SPECIAL_CHAPTER_CHANGED"))
        {
            // The null check skips raising the event when no handler is attached.
            if (this.SpecialChapterChanged != null)
            {
                this.SpecialChapterChanged();
            }
        }
    }

    public List<SpecialChapterVO> GetSpecialStoryActorChapters()
    {
        // Chapters of type 8 are added first and type 10 second, so the result keeps that order.
        List<ActorChapter> actorChapters = GameData.actor.GetActorChapters(8);
        List<SpecialChapterVO> actorVos = new List<SpecialChapterVO>();
        actorChapters.ForEach(delegate (ActorChapter item) {
            SpecialChapterVO actorVo = SpecialChapterVO.TransformActorChapter(item);
            actorVos.Add(actorVo);
        });
        actorChapters = GameData.actor.GetActorChapters(10);
        actorChapters.ForEach(delegate (ActorChapter item) {
            SpecialChapterVO actorVo = SpecialChapterVO.TransformActorChapter(item);
            actorVos.Add(actorVo);
        });
        return actorVos;
    }

    public List<SpecialChapterVO> GetSpecialStoryChapters()
    {
        // Only chapters with world 0 and type 8 are read, and their order follows the dictionary's
        // enumeration.
        Dictionary<int, Chapter> chapters = DataHelper.GetChapters(0, 8);
        List<SpecialChapterVO> vos = new List<SpecialChapterVO>();
        foreach (KeyValuePair<int, Chapter> pair in chapters)
        {
            SpecialChapterVO actorVo = SpecialChapterVO.TransformChapter(pair.Value);
            vos.Add(actorVo);
        }
        return vos;
    }

    public List<Site> GetSpecialSites(int chapterId)
    {
        Dictionary<int, Site> chapters = DataHelper.GetChapterSites(chapterId);
        List<Site> vos = new List<Site>();
        foreach (KeyValuePair<int, Site> pair in chapters)
        {
            vos.Add(pair.Value);
        }
        return vos;
    }

    public List<SiteVO> GetSpecialSiteVos(int chapterId)
    {
        List<SiteVO> vos = new List<SiteVO>();
        Dictionary<int, Site> chapters = DataHelper.GetChapterSites(chapterId);
        Chapter chapter = DataHelper.GetChapter(chapterId);
        // chapterId is expected to name an existing chapter, because chapter is used here without
        // a null check.
        ActorChapter actorChapter = GameData.actor.GetActorChapter(chapter.chapterType, chapter.sn);
        foreach (KeyValuePair<int, Site> pair in chapters)
        {
            Site item = pair.Value;
            SiteVO actorVo = SiteVO.Initialize(item, chapter.chapterType);
            // When the actor has no progress for the chapter, each site keeps the status set by
            // SiteVO.Initialize.
            if (actorChapter != null)
            {
                ActorSite actor = null;
                // TryGetValue leaves actor null for any site the actor has no record of, so that
                // site is not updated.
                actorChapter.sites.TryGetValue(item.sn, out actor);
                if (actor != null)
                {
                    actorVo.Update(actor);
                }
            }
            // Sites with a negative status are left out. For example, status -1 is dropped, while
            // 0 is kept.
            if (actorVo.status >= 0)
            {
                vos.Add(actorVo);
            }
        }
        // The comparison runs from b to a, so sites end up in descending sn order, such as 3, 2,
        // 1.
        vos.Sort((SiteVO a, SiteVO b) => b.sn.CompareTo(a.sn));
        return vos;
    }
}
