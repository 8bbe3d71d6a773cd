/// <summary>
/// Hero script that sets hurt frame 3; its size, offset and both walk durations repeat the base
/// defaults.
/// </summary>
public class Gaia1 : HeroScript
{
	//-------------
    // constructor
    //-------------
    public Gaia1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		
		_width = 532f;
		_height = 600f;
		_offsetX = 100f;
		_attackWalkDuration = 0.033f;
		_skillWalkDuration = 0.033f;
		_hurtFrame = 3;
    }
}
