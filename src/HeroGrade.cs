/// <summary>
/// Plain row pairing a hero star with an sp gain.
/// </summary>
public class HeroGrade:CModel
{
    public int heroStar { get; set; }
    public int gainSp { get; set; }
}
