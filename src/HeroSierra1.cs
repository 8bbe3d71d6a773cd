/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class HeroSierra1 : HeroScript
{ 
    //-------------
    // constructor
    //-------------
    public HeroSierra1() {}
}
