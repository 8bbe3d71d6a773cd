/// <summary>
/// Hero script with a narrower 381 by 560 sprite and 0.5 for both the attack and skill walk
/// durations.
/// </summary>
public class Selia1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Selia1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		
		_width = 381f;
		_height = 560f;
		_attackWalkDuration = 0.5f;
		_skillWalkDuration = 0.5f;
    }
}
