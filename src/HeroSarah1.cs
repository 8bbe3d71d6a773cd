/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class HeroSarah1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroSarah1() {}
}
