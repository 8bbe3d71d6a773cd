/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class Uriah_Ride1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Uriah_Ride1() {}
}
