/*
 * The actor's record for one site, with its status, daily count and the site definition looked up
 * from siteId.
 */
using FullSerializer;

public class ActorSite
{
	public int actorId {get; set;}

	public int siteId {get; set;}

	public int status {get; set;}

	public int dailyCount {get; set;}

	public Site site
	{		
		get
		{
			return DataHelper.GetSite(siteId);
		}
	}


}
