/// <summary>
/// Plain row with an id, an experience gain and a fractional sp gain.
/// </summary>
public class HeroLevelExp:CModel
{
    public int id { get; set; }
    public int gainExp { get; set; }
    public float gainSp { get; set; }
}
