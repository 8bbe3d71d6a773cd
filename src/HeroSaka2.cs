/// <summary>
/// Hero script with no settings of its own; defaults apply unchanged.
/// </summary>
public class HeroSaka2 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroSaka2() {}
}
