/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class HeroBannerussia1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroBannerussia1() {}
}
