/*
 * Builds chapter view objects for one world and type, keyed by chapter sn. Chapters with no actor
 * progress record are left out, and the others are updated from that record.
 */
using System.Collections.Generic;

public class WorldMapViewModel : ViewModel
{
    public WorldMapViewModel()
    {
    }

    public Dictionary<int, ChapterVO> GetChapters(int worldId, int type)
    {
        Dictionary<int, ChapterVO> chapters = new Dictionary<int, ChapterVO>();
        Dictionary<int, Chapter> cs = DataHelper.GetChapters(worldId, type);
        foreach (KeyValuePair<int, Chapter> pair in cs)
        {
            Chapter chapter = pair.Value;
            ChapterVO vo = ChapterVO.Initialize(chapter);
            ActorChapter actorChapter = GameData.actor.GetActorChapter(chapter.chapterType, chapter.sn);
            if (actorChapter != null)
            {
                vo.Update(actorChapter);
                chapters[chapter.sn] = vo;
            }
        }
        return chapters;
    }
}
