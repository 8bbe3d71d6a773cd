/// <summary>
/// Figure script that keeps every FigureScript default except its HP-loss effect.
/// </summary>
public class BlockBarrier : FigureScript
{
    //---------------
    // sample
    //---------------
    public BlockBarrier() {}

    //-------------
    // methods
    //-------------
    public override void Initialize(RoleVO vo)
    {
        base.Initialize(vo);
		// Replaces the default hp_down effect with a block hurt effect, shown at the defender on
		// FrontUI with scaling.
		this._hpDownEffects = new EffectUnit[] {
            EffectUnit.Initialize(
                "effect_block_hurt",
                "FrontUI",
                EffectOffset.Defender, 
                0f,
                true
            )
        };
    }
}
