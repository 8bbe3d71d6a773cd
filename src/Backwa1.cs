/// <summary>
/// Hero script whose Initialize only calls the base, so every FigureScript default applies.
/// </summary>
public class Backwa1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Backwa1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
    }
}
