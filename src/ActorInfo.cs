/// <summary>
/// An actor's identity: id, name and country.
/// </summary>
public class ActorInfo
{
	public int id{ get; set; }

	public string name{ get; set; }

	public string country{ get; set; }
 }
