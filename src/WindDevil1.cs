/// <summary>
/// Hero script whose Initialize only runs the base setup, keeping every FigureScript default.
/// </summary>
public class WindDevil1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public WindDevil1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
    }
}
