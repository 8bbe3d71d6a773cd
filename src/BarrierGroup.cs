/// <summary>
/// A destructible barrier on the battle map.
/// </summary>
public class BarrierGroup : SpriteComponent
{
}
