/*
 * Builds the view object for one chapter, preferring the actor's progress over static data. If an
 * ActorChapter exists, the object is converted and updated from it; otherwise it is initialised
 * from the static chapter found by sn. Sites are then sorted by sn, highest first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoryViewModel : ViewModel
{
    public StoryViewModel()
    {
    }

    public ChapterVO GetChapterVo(int worldId, int type, int sn)
    {
        Dictionary<int, Chapter> chapters = DataHelper.GetChapters(worldId, type);
        Chapter chapter;
        // If sn is missing, chapter stays null; it is used only when there is no actor chapter.
        chapters.TryGetValue(sn, out chapter);
        ChapterVO vo;
        ActorChapter actorChapter = GameData.actor.GetActorChapter(type, sn);
        if (actorChapter != null)
        {
            vo = ChapterVO.TransformActorChapter(actorChapter);
            vo.Update(actorChapter);
        }
        else
        {
            vo = ChapterVO.Initialize(chapter);
        }
        vo.siteVos.Sort((SiteVO a, SiteVO b) => b.sn.CompareTo(a.sn));
        return vo;
    }
}
