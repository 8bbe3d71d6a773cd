/// <summary>
/// Hero script that adds nothing and inherits all FigureScript defaults.
/// </summary>
public class HeroLancelot1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroLancelot1() {}
}
