/// <summary>
/// Hero script that replaces both its HP-gain and hurt effects with its own, on FrontUI with
/// scaling.
/// </summary>
public class Marlyn1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Marlyn1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		// The HP-gain effect is anchored at EffectOffset.Center, rather than at the defender like
		// the base hp_up effect.
		_hpUpEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "colourless_staff_recover",
                "FrontUI",
                EffectOffset.Center,
                0f, 
                true
            )
        };
		_hurtEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "colourless_staff_attack_hurt",
                "FrontUI",
                EffectOffset.Defender,
                0f, 
                true
            )
        };
    }
}
