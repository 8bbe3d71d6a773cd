/// <summary>
/// Hero script with no settings of its own; defaults apply unchanged.
/// </summary>
public class HeroLancelot2 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroLancelot2() {}
}
