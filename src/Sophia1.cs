/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class Sophia1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Sophia1() {}
}
