/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class HeroChreias1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroChreias1() {}
}
