/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class Mure_Ride1 : HeroScript
{
    //-------------
    // constructor
    //------------
    public Mure_Ride1() {}
}
