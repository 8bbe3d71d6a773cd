/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class Roddman1 : HeroScript
{
    //------------
    // constructor
    //------------
    public Roddman1() {}
}
