/// <summary>
/// Hero script with no settings of its own; defaults apply unchanged.
/// </summary>
public class Rona1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Rona1() {}
}
