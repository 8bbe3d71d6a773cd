/// <summary>
/// Common base for hero scripts; its Initialize only forwards to FigureScript and adds no settings.
/// </summary>
public class HeroScript : FigureScript
{

    //-------------
    // constructor
    //-------------
    public HeroScript() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
    }
}
