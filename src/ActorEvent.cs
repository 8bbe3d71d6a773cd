/// <summary>
/// The actor's progress count on one event.
/// </summary>
public class ActorEvent : Model
{
	public int progress {get; set;}

	public EventVO @event {get; set;}
}
