/// <summary>
/// Hero script with a taller sprite (height 622 instead of 600) and hurt frame 3; its width, X
/// offset and attack walk duration repeat the FigureScript defaults.
/// </summary>
public class Ares1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Ares1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		_width = 532f;
		_height = 622f;
		_offsetX = 100f;
		_attackWalkDuration = 0.033f;
		_hurtFrame = 3;
		// Adds one defending effect on FrontUI at the defender, with no delay and no scaling.
		_defendingEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "skillholyarmour",
                "FrontUI",
                EffectOffset.Defender,
                0f, 
                false
            )
        };
    }
}
