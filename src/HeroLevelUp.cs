/// <summary>
/// Plain row pairing a color with a consumed article id.
/// </summary>
public class HeroLevelUp:CModel
{
    public int color { get; set; }
    public int consumeArticle { get; set; }
}
