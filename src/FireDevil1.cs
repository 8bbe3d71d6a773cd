/// <summary>
/// Hero script that replaces both its skill-end and hurt effects with its own, each at the defender
/// on FrontUI with scaling.
/// </summary>
public class FireDevil1 : HeroScript
{
    //-------------
    // constructor
    //-------------
    public FireDevil1() {}

    //-------------
    // method
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);

		// Without this assignment SkillEndEffects would return null, because the base leaves it
		// unset.
		_skillEndEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "firedevil1_skill",
                "FrontUI",
                EffectOffset.Defender,
                0f, 
                true
            )
        };
		_hurtEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "firedevil1_hurt",
                "FrontUI",
                EffectOffset.Defender,
                0f, 
                true
            )
        };
    }
}
