/*
 * Advance variant of the levelled-up attribute panel: once its particle prefab loads, it is moved
 * to the FrontUI layer and parented under the effect box, and closing shuts this view before
 * running the closed callback.
 */
using DG.Tweening;
using UnityEngine;

public class HeroAdvanceInfoView : HeroLevelUpedAttributeInfoView
{
    public const string UI_RES_NAME = "HeroAdvanceInfoPanel";

    public HeroAdvanceInfoView()
    {
    }

    protected override void ShowEffect()
    {
        PrefabUtils.GetGameObjectAsync("HeroAdvanceInfoPanel_Particle", effect =>
        {
            UIUtils.SetTransforLayer(effect, "FrontUI", true);
            effect.transform.SetParent(_effectBox.transform, false);
        });
    }

    protected override void Close(GameObject go = null)
    {
        Game.ViewManager.CloseView<HeroAdvanceInfoView>();
        _closedCallback?.Invoke();
    }

    protected override void ShowOKButton()
    {
        SetOKButtonAlpha(1f, 0.3f);
    }
}
