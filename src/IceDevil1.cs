/// <summary>
/// Hero script with a 622-high sprite, its own hurt effect, and a ready effect anchored at the
/// attacker.
/// </summary>
public class IceDevil1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public IceDevil1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		
		_width = 532f;
		_height = 622f;
		_offsetX = 100f;
		_hurtEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "icedevil1_hurt",
                "FrontUI",
                EffectOffset.Defender,
                0f, 
                true
            )
        };
		// The base leaves ready effects null, so RedayEffects returns a value only for scripts
		// that assign it, as this one does.
		_redayEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "icedevil1",
                "FrontUI",
                EffectOffset.Attacker,
                0f, 
                true
            )
        };
    }
}
