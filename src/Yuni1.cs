/// <summary>
/// Hero script with a square 622 sprite, a slow 0.5 attack walk, a shared ready and loop effect,
/// and one shared attack effect; it removes its hurt effect.
/// </summary>
public class Yuni1 : HeroScript
{

    //-------------
    // constructor
    //-------------
    public Yuni1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		_width = 622f;
		_height = 622f;
		_attackWalkDuration = 0.5f;
		_skillWalkDuration = 0.033f;
		_attackOffsetType = 4;
		_skillOffsetType = 3;
		_skillEndDuration = 0.25f;
		// Chained assignment makes the loop and ready properties return the same array instance,
		// so changing one changes both.
		_skillLoopEffects = _redayEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "red_staff_attack",
                "FrontUI",
                EffectOffset.Attacker,
                0f, 
                true
            )
        };
		// Null here makes HurtEffects return null for this hero.
		_hurtEffects = null;
		// The three properties share one array; its effect starts after a 0.5 delay, without
		// scaling.
		_attack1Effects = 
			_attack2Effects = _skillEndEffects = new EffectUnit[] {
                EffectUnit.Initialize(
                    "youni_attack",
                    "FrontUI",
                    EffectOffset.Defender,
                    0.5f, 
                    false
                )
            };
    }
}
