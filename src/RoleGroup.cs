/// <summary>
/// A hero or an enemy on the battle map.
/// </summary>
public class RoleGroup : SpriteComponent
{
}
