/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class HeroShadow1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroShadow1() {}
}
