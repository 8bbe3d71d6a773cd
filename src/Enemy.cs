/// <summary>
/// Enemy adds no members of its own to Figure.
/// </summary>
public class Enemy:Figure
{
    
}
