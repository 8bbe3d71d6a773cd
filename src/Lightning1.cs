/// <summary>
/// Hero script that only changes the hurt frame, from 5 to 4.
/// </summary>
public class Lightning1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Lightning1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		_hurtFrame = 4;
    }
}
