/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class HeroRoland1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroRoland1() {}
}
