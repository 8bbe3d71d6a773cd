/// <summary>
/// Hero script with a 571 by 583 sprite and hurt frame 2; its offset and walk durations match the
/// base defaults.
/// </summary>
public class Hagno1 : HeroScript
{

    //-------------
    // constructor
    //-------------
    public Hagno1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		
		_width = 571f;
		_height = 583f;
		_offsetX = 100f;
		_hurtFrame = 2;
		_attackWalkDuration = 0.033f;
		_skillWalkDuration = 0.033f;
    }
}
