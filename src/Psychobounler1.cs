/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class Psychobounler1 : HeroScript
{
    //-------------
    // constructor
    //--------------
    public Psychobounler1() {}
}
