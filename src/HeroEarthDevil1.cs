/// <summary>
/// Hero script with no settings of its own; defaults apply unchanged.
/// </summary>
public class HeroEarthDevil1 : HeroScript
{
    public HeroEarthDevil1() {}
}
