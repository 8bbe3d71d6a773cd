/// <summary>
/// Hero script with no overrides; it keeps every inherited default.
/// </summary>
public class HeroSam1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public HeroSam1() {} 
}
