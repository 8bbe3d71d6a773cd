/// <summary>
/// Hero script that keeps the base defaults but replaces the single default hurt effect with its
/// own, shown at the defender on FrontUI with scaling.
/// </summary>
public class Kharlis1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public Kharlis1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		_hurtEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "kharlis1_hurt",
                "FrontUI",
                EffectOffset.Defender,
                0f, 
                true
            )
        };
    }
}
