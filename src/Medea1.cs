/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class Medea1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Medea1() {}
}
