/// <summary>
/// Hero script with a 513 by 566 sprite, a 0.2 skill walk, skill offset type 3, a 0.833 skill end
/// and hurt frame 2.
/// </summary>
public class Soar1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Soar1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		
		_width = 513f;
		_height = 566f;
		_offsetX = 100f;
		_attackWalkDuration = 0.033f;
		_skillWalkDuration = 0.2f;
		_attackOffsetType = 4;
		_skillOffsetType = 3;

		_skillEndDuration = 0.833f;
		// The skill scene effect starts 0.85 after its trigger instead of the default 0.
		_skillSceneEffectPlayDelay = 0.85f;
		_hurtFrame = 2;
    }
}
