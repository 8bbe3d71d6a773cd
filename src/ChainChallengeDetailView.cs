/*
 * Dialog that shows the details of one chain chapter and lets the player start its combat. OnEnter
 * expects a ChainChapterVO as data and fills, in order, the rewards, the cost, and the site and
 * team-limit text, each asked of the shared ChainChallengeViewModel. The Play button closes the
 * dialog and, once closing finishes, asks the view model to start combat for the same chapter.
 * Cancel just closes the dialog.
 */
using DragonU3DSDK.Asset;
using DragonU3DSDK.Network.API.Component;
using UnityEngine;
using UnityEngine.UI;

public class ChainChallengeDetailView : Dialog
{
    public const string UI_RES_NAME = "SiteDetailPanel";

    private UIText _titleNameText;

    private UIText _passLabel;

    private UIText _passContent;

    private UIText _awardLabel;

    private UIText _passAwardLabel;

    private IconText _awardContent;

    private IconText _costText;

    private UIButton _attackBtn;

    private UIButton _backBtn;

    private ChainChallengeViewModel _viewModel;

    private ChainChapterVO _chainChapterVO;

    public override void Init()
    {
        base.Init();
        _viewModel = Game.ViewModelManager.chainChallengeViewModel;
        InitComponent();
    }

    private void InitComponent()
    {
        _titleNameText = uiComponents.texts[0] as UIText;
        _passLabel = uiComponents.texts[1] as UIText;
        _passContent = uiComponents.texts[2] as UIText;
        _awardLabel = uiComponents.texts[3] as UIText;
        _awardContent = uiComponents.texts[4] as IconText;
        _costText = uiComponents.texts[5] as IconText;
        _passAwardLabel = uiComponents.texts[6] as UIText;
        _attackBtn = uiComponents.buttons[0] as UIButton;
        _backBtn = uiComponents.buttons[1] as UIButton;

        // Labels are set once here. _passLabel's text is later replaced by the first site's name
        // in RefreshContent.
        InitialzeLabels();
    }

    private void InitialzeLabels()
    {
        _passLabel.text = Game.LOC_TEXT("SITE_TEXT_01");
        _awardLabel.text = Game.LOC_TEXT("SITE_TEXT_02");
        _passAwardLabel.text = Game.LOC_TEXT("SITE_TEXT_06");

        var attackBtnText = _attackBtn.transform.GetComponentInChildren<UIText>();
        attackBtnText.text = Game.LOC_TEXT("BTN_06"); //Play
        var backBtnText = _backBtn.transform.GetComponentInChildren<UIText>();
        backBtnText.text = Game.LOC_TEXT("BTN_04"); //Cancel
    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (data != null)
        {
            // RefreshView needs a ChainChapterVO here. With no data, the fields keep the previous
            // chapter's text.
            _chainChapterVO = data as ChainChapterVO;
            RefreshView();
        }
    }

    private void RefreshView()
    {
        RefreshAwards();
        RefreshCost();
        RefreshContent();
    }

    private void RefreshAwards()
    {
        // A passed chapter shows only the passed-reward label, and the award list is not built at
        // all.
        if (_chainChapterVO.status == (int)ChainChapterState.PASS)
        {
            _awardLabel.gameObject.SetActive(false);
            _awardContent.gameObject.SetActive(false);
            _passAwardLabel.gameObject.SetActive(true);
            return;
        }

        _passAwardLabel.gameObject.SetActive(false);

        var awardVOs = _viewModel.GetAwardVOs(_chainChapterVO);

        _awardContent.StyleName = "1_60_C001_4_C002";

        var iconStr = string.Empty;
        // Concatenates one inline image tag and amount per award, with no separator. For example,
        // awards (a, 10) and (b, 5) give "<img src=a scale=0.5 /> 10<img src=b scale=0.5 /> 5".
        awardVOs.ForEach(vo =>
        {
            iconStr += string.Format("<img src={0} scale=0.5 /> {1}", vo.icon, vo.amount);
        });

        _awardContent.text = iconStr;

        _awardLabel.gameObject.SetActive(true);
        _awardContent.gameObject.SetActive(true);
    }

    private void RefreshCost()
    {
        var costVo = _viewModel.GetChainCostVO(_chainChapterVO);
        // The localized format receives the cost icon and amount as its two arguments.
        var costStr = Game.LOC_TEXT("STIE_TEXT_04", costVo.icon, costVo.amount);
        _costText.StyleName = "1_40_C005_0_C005";
        _costText.text = costStr;
    }

    private void RefreshContent()
    {
        _titleNameText.text = _chainChapterVO.title;
        // Only the first site detail is read; its name replaces the SITE_TEXT_01 label set in
        // InitialzeLabels.
        var siteDetailVO = _chainChapterVO.siteDetailVOList[0];
        _passLabel.text = siteDetailVO.name;
        var siteNum = _viewModel.GetChainNum(_chainChapterVO);
        var teamNum = _viewModel.GetChainTeamLimit(_chainChapterVO);
        // Two localized lines joined by a newline: the chain's site count from GetChainNum, then
        // the team limit from GetChainTeamLimit.
        var passStr = Game.LOC_TEXT("CHAIN_CHALLENGE_02", siteNum) + "\n" + Game.LOC_TEXT("CHAIN_CHALLENGE_03", teamNum);
        _passContent.text = passStr;
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_backBtn).onClick = OnClickReturnButton;
        UIEventTrigger.Get(_attackBtn).onClick = OnClickAttackButton;
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_backBtn).onClick = null;
        UIEventTrigger.Get(_attackBtn).onClick = null;
    }

    private void OnClickReturnButton(GameObject go)
    {
        Close();
    }

    private void OnClickAttackButton(GameObject go)
    {
        // Combat starts in the close-completion callback, so the dialog has finished closing
        // before StartChainChallengeCombat runs.
        Game.ViewManager.CloseView(this, true, () =>
        {
            _viewModel.StartChainChallengeCombat(_chainChapterVO);
        });
    }

    public override void OnExit()
    {
        base.OnExit();
    }
}
