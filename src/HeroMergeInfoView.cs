/*
 * Merge variant of the attribute popup. It loads a different particle prefab and shows the level
 * row as the level plus a grade bonus, and Close closes the HeroMergeInfoView type. The timing,
 * the other rows and the OK button come from the base class.
 */
using UnityEngine;
using DG.Tweening;
using SRF;

public class HeroMergeInfoView : HeroLevelUpedAttributeInfoView {

	public const string UI_RES_NAME = "HeroMergeInfoPanel";

	protected override void ShowEffect(){
		PrefabUtils.GetGameObjectAsync("HeroMergeInfoPanel_Particle", (effect) => {
			UIUtils.SetTransforLayer(effect, "FrontUI");
			effect.transform.SetParent(this._effectBox.transform, false);
		});
	}

    protected override void UpdateAfterAttributeValues(FigureVO roleVo, HeroAttributeValueChangedVO changeVo)
    {
        // Example with level 30 and grade 1: a grade change of 1 shows "30 +2" with the flag true.
        // With no change but a nonzero grade, it shows "30 +1" with the flag false. With a grade
        // of 0 and no change, only the level is shown.
        if ( changeVo.grade != 0)
        {
            string att = string.Format("{0}<color=#00C0FFFF> +{1}</color>", roleVo.level,
                roleVo.grade + changeVo.grade);
            _lvAttribute.ShowAfterValue(att, true);
        }
        else if (roleVo.grade != 0)
        {
            string att = string.Format("{0}<color=#00C0FFFF> +{1}</color>", roleVo.level, roleVo.grade);
            _lvAttribute.ShowAfterValue(att, false);
        }
        else
        {

            _lvAttribute.ShowAfterValue(roleVo.level);
        }
		_hpAttribute.ShowAfterValue(roleVo.hp.value + changeVo.hp);
        _atkAttribute.ShowAfterValue(roleVo.dmg.value + changeVo.dmg);
        _defMagAttribute.ShowAfterValue(roleVo.defMag.value + changeVo.defMag);
        _defPhyAttribute.ShowAfterValue(roleVo.defPhy.value + changeVo.defPhy);
        _speedAttribute.ShowAfterValue(roleVo.speed.value + changeVo.speed);
        _spAttribute.ShowAfterValue(roleVo.sp.value + changeVo.sp);
       
	}

    protected override void UpdateRoleAttributeValues(FigureVO roleVo, HeroAttributeValueChangedVO changeVo)
    {
        // The before value uses the same level-plus-grade format, so both halves of the row match.
        if (roleVo.grade != 0)
        {
            string att = string.Format("{0}<color=#00C0FFFF> +{1}</color>", roleVo.level, roleVo.grade);
            _lvAttribute.UpdateValue(att);
        }
        else
        {
            _lvAttribute.UpdateValue(roleVo.level);
        }
		_hpAttribute.UpdateValue (roleVo.hp.value);
		_atkAttribute.UpdateValue (roleVo.dmg.value);
		_defMagAttribute.UpdateValue (roleVo.defMag.value);
		_defPhyAttribute.UpdateValue (roleVo.defPhy.value);
		_speedAttribute.UpdateValue (roleVo.speed.value);
		_spAttribute.UpdateValue(roleVo.sp.value);
    }

	protected override void Close(GameObject go = null)
	{
		// Must name this type, because the base Close closes HeroLevelUpedAttributeInfoView
		// instead.
		Game.ViewManager.CloseView<HeroMergeInfoView>();

		if (_closedCallback != null)
		{
			this._closedCallback();
		}
	}

	/// <summary>
	/// 此方法主要是为了继承的子类预留制定回调渠道
	/// </summary>
	protected override void ShowOKButton()
	{
		this.SetOKButtonAlpha (1,0.3f);
	}
}
