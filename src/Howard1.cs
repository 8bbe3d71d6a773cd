/// <summary>
/// Hero script that keeps the base defaults except for hurt frame 3.
/// </summary>
public class Howard1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Howard1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		_hurtFrame = 3;
    }
}
