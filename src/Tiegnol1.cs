/// <summary>
/// Hero script that sets hurt frame 3; its X offset of 100 equals the default.
/// </summary>
public class Tiegnol1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Tiegnol1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		_offsetX = 100f;
		_hurtFrame = 3;
    }
}
