/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class HeroMyaschtodt1 : HeroScript
{
    //-------
    // constructor
    //-------
    public HeroMyaschtodt1() {}
}
