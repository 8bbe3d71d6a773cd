/*
 * Short-lived banner, shown with ChainChallengeCombatData, that prints the current site position
 * in the chain and the current team position against the chapter's team limit. It closes itself
 * after _duration through a timeout scheduled in OnEnter.
 */
using DragonU3DSDK.Asset;
using UnityEngine;
using UnityEngine.UI;

public class ChainChallengeTipView : BaseView
{
    public const string UI_RES_NAME = "ChainChallengeTipPanel";

    private UIText _topText;

    private UIText _bottomText;

    private ChainChallengeCombatData _chainCombatData;

    private Coroutine _coroutine;

    private long _timeoutId;

    private float _duration = 1.5f;
    public override void Init()
    {
        base.Init();

        InitComponent();
    }

    private void InitComponent()
    {
        _topText = uiComponents.texts[0] as UIText;
        _bottomText = uiComponents.texts[1] as UIText;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (data != null)
        {
            _chainCombatData = data as ChainChallengeCombatData;
            // Each format gets the same sequence number twice, followed by the total. For example,
            // chainSn 2 and chainSiteCount 5 fill the arguments as 2, 2, 5.
            _topText.text = Game.LOC_TEXT("CHAIN_CHALLENGE_06", _chainCombatData.chainSn,
                _chainCombatData.chainSn, _chainCombatData.chainSiteCount);
            _bottomText.text = Game.LOC_TEXT("CHAIN_CHALLENGE_07", _chainCombatData.chainTeamSn,
                _chainCombatData.chainTeamSn, _chainCombatData.chainChapterVO.chainLimit);
        }

        Wait();
    }

    private void Wait()
    {
        // The timeout is scheduled even when data is null, so the view still closes itself.
        _timeoutId = Utils.SetTimeout(() =>
        {
            Game.ViewManager.CloseView<ChainChallengeTipView>();
        }, _duration);
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
