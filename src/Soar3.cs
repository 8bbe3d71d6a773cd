/// <summary>
/// Hero script whose settings match Soar1 and Soar2 exactly, including skill offset type 3.
/// </summary>
public class Soar3 : HeroScript
{

    //-------------
    // constructor
    //-------------
    public Soar3() {}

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
		// Uses the same 0.833 skill end, 0.85 scene-effect delay and hurt frame 2 as Soar1.
		_skillSceneEffectPlayDelay = 0.85f;
		_hurtFrame = 2;
    }
}
