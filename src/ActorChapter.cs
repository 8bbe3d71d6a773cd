/*
 * The actor's progress in one chapter, with site records keyed by int and the chapter definition
 * looked up from chapterId.
 */
using FullSerializer;

public class ActorChapter 
{
	public int actorId {get; set;}

	public int chapterId {get; set;}

	public int status {get; set;}

	public int dailyCount {get; set;}

	public IntJsonMap<ActorSite> sites {get; set;}

	public Chapter chapter
	{		
		get
		{
			return DataHelper.GetChapter(chapterId);
		}
	}
}
