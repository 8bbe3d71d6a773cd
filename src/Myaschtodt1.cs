/// <summary>
/// Hero script with no settings of its own; defaults apply unchanged.
/// </summary>
public class Myaschtodt1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Myaschtodt1() {}
}
