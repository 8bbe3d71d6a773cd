/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class Sam1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Sam1() {}
}
