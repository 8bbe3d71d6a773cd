/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class HeroJonah1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroJonah1() {}
}
