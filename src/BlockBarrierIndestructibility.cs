/// <summary>
/// Figure script set up exactly like BlockBarrier: only the HP-loss effect is replaced.
/// </summary>
public class BlockBarrierIndestructibility : FigureScript
{
	//---------------
	// sample
	//---------------

	public BlockBarrierIndestructibility() {}

	//-------------
	// methods
	//-------------

	public override void Initialize(RoleVO vo)
	{
		base.Initialize(vo);
		// Uses the same block hurt effect as BlockBarrier, at the defender on FrontUI, with
		// scaling.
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
