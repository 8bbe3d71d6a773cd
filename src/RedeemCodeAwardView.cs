/*
 * Redeem-code reward display that reuses the claim-all layout, where every button simply closes
 * the view.
 */
using UnicLegend;
using UnityEngine;

/// <summary>
/// 兑换码的奖励展示
/// </summary>
public class RedeemCodeAwardView : ClaimAllRewardView
{
    public new const string UI_RES_NAME = "TaskClaimAllRewardPanel";

    public override void OnEnter()
    {
        base.OnEnter();
        var awardVos = data as System.Collections.Generic.List<AwardVO>;
        this.GroupedAwards(awardVos);
        this.RefreshAwards();
    }

    public override void AddListener()
    {
        base.AddListener();
        // Assigning onClick replaces the handlers set by base.AddListener, so the claim buttons
        // close the view instead of running a stored callback.
        UIEventTrigger.Get(_claimButton).onClick = CloseView;
        UIEventTrigger.Get(_claimButton_2).onClick = CloseView;
        UIEventTrigger.Get(_backButton).onClick = CloseView;
        UIEventTrigger.Get(_backButton_2).onClick = CloseView;
    }

    private void CloseView(GameObject go)
    {
        this.Close();
    }
}
