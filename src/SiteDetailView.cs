/*
 * Shows the detail dialog for one site. On entry it reads the site id from the dialog data, asks
 * the site detail view model for that site's record, and fills the name, victory conditions, cost
 * and reward labels from it. Init must run before OnEnter, because it caches the text and button
 * components by fixed index and sets the static captions once. The attack button closes the dialog
 * and then asks the view model to start combat with the cached record, while the back button only
 * closes it. Click handlers and click sounds are added and removed in matching pairs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SiteDetailView : Dialog
{
	/// <summary>
	/// SpecialSiteDetailView loads the same panel name, so both classes read the same text and
	/// button indices.
	/// </summary>
	public const string UI_RES_NAME = @"SiteDetailPanel";

	protected Text _siteNameText;
	protected Text _passLabel;
	protected Text _passContent;
	protected Text _awardLabel;
	protected Text _passAwardLabel;
	protected IconText _awardContent;
	protected IconText _costText;
	protected Image _starImg;
	protected Image _enemyImage;
	protected Image _bgImage;
	protected Button _attackBtn;
	protected Button _backBtn;
	protected GameObject _weaponGroup;

	protected SiteDetailViewModel _viewModel;

	/// <summary>
	/// UpdateView sets this record, and every Update helper and the attack handler read it, so none
	/// of them may run before UpdateView.
	/// </summary>
	protected SiteDetailVO _siteDetailVo;


	#region method
	public override void Init()
	{
		base.Init();
		dispose = true;
		_viewModel = Game.ViewModelManager.siteDetailViewModel;
		InitComponent();
	}

	private void InitComponent()
	{
		// The lookups depend on the order of the panel's texts and buttons arrays. Indices 4 and 5
		// must hold IconText components, or the as-casts yield null.
		_siteNameText = uiComponents.texts[0] as UIText;

		_passLabel = uiComponents.texts[1] as UIText;
		_passContent = uiComponents.texts[2] as UIText;

		_awardLabel = uiComponents.texts[3] as UIText;
		_awardContent = uiComponents.texts[4] as IconText;

		_costText = uiComponents.texts[5] as IconText;

		_passAwardLabel = uiComponents.texts[6] as UIText;

		_attackBtn = uiComponents.buttons[0] as UIButton;
		_backBtn = uiComponents.buttons[1] as UIButton;

		InitialzeLabels();
	}

	private void InitialzeLabels()
	{
		// When the site is not yet passed, UpdateRwardContentText replaces this award style.
		_awardContent.StyleName = @"1_32_C011_4_C002";
		_costText.StyleName = @"1_36_C001_4_C002";

		_passLabel.text = Game.LOC_TEXT("SITE_TEXT_01");
		_awardLabel.text = Game.LOC_TEXT("SITE_TEXT_02");
		_passAwardLabel.text = Game.LOC_TEXT("SITE_TEXT_06");


		UIText attackBtnText = _attackBtn.transform.GetComponentInChildren<UIText>();
		attackBtnText.text = Game.LOC_TEXT("BTN_06");

		UIText backBtnText = _backBtn.transform.GetComponentInChildren<UIText>();
		backBtnText.text = Game.LOC_TEXT("BTN_04");
	}

	public override void OnEnter()
	{
		base.OnEnter();
		UpdateView();
	}

    public virtual void UpdateView()
    {
        // The data must be a boxed int. Any other type, or null, makes this unboxing cast throw.
        int siteId = (int)data;
        _siteDetailVo = _viewModel.GetSiteDetailVo(siteId);
        UpdateHeandInfo();
        UpdatePassLables();
        UpdateCostLabel();
        UpdateRwardContentText();
    }

	protected virtual void UpdateHeandInfo()
	{
		_siteNameText.text = _siteDetailVo.name;
	}

	protected void UpdatePassLables()
	{
		List<string> conditions = _siteDetailVo.victoryConditions;
		String condition = string.Empty;
		// Joins each localized condition with newlines, passing roundLimit as the format argument.
		// For conditions [a, b] the text is LOC(a) + "\n" + LOC(b). An empty list leaves the label
		// empty.
		conditions.ForEach(delegate(string str)
		{
			condition = condition != string.Empty ? condition + "\n"+ Game.LOC_TEXT(str, _siteDetailVo.roundLimit) : condition + Game.LOC_TEXT(str, _siteDetailVo.roundLimit);
		});
		_passContent.text = condition;
	}

    protected virtual void UpdateRwardContentText()
    {
        // When status is 1, only the pass-award label is shown. Any other status shows the award
        // label and the icon list instead.
        if (_siteDetailVo.status == 1)
        {
            _awardLabel.gameObject.SetActive(false);
            _awardContent.gameObject.SetActive(false);
            _passAwardLabel.gameObject.SetActive(true);
        }
        else
        {
            _passAwardLabel.gameObject.SetActive(false);
            List<AwardVO> rewards = _siteDetailVo.rewardList;
            _awardContent.StyleName = @"1_60_C001_4_C002";
            string iconAwards = string.Empty;
            rewards.ForEach(delegate(AwardVO vo)
            {
                // Awards of type 3 are left out. Every other award adds a half-scale inline img
                // tag, a space and its amount, with no separator between pairs. For example, two
                // awards give "<img src=a scale=0.5 /> 5<img src=b scale=0.5 /> 10".
                if (vo.awardType != 3)
                {
                    iconAwards += string.Format("<img src={0} scale=0.5 /> {1}", vo.icon, vo.amount);
                }
            });
            _awardContent.text = iconAwards;
            _awardLabel.gameObject.SetActive(true);
            _awardContent.gameObject.SetActive(true);
        }
    }

    protected void UpdateCostLabel()
    {
        // The cost icon and amount are passed as format arguments to the localized template.
        string costString = Game.LOC_TEXT("STIE_TEXT_04", _siteDetailVo.costVo.icon, _siteDetailVo.costVo.amount);
        _costText.StyleName = @"1_40_C005_0_C005"; ;
        _costText.text = costString;
    }

	protected virtual void OnAttackBtnClick(GameObject go)
	{
		// The dialog closes first. The record is still held in _siteDetailVo, which StartCombat
		// then receives.
		Close();
		_viewModel.StartCombat(_siteDetailVo);
	}

	protected virtual void OnBackBtnClick(GameObject go)
	{
		Close();
	}

	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_attackBtn).onClick = OnAttackBtnClick;
		UIEventTrigger.Get(_backBtn).onClick = OnBackBtnClick;
		// These sound bindings are removed in RemoveListener by unbinding all sounds on each
		// button.
		Game.SoundManager.Binder.BindGameObjectClickSound(_attackBtn.gameObject, "audio_button_battlestart");
		Game.SoundManager.Binder.BindGameObjectClickSound(_backBtn.gameObject, "audio_button_cancel");
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_attackBtn).onClick = null;
		UIEventTrigger.Get(_backBtn).onClick = null;

		Game.SoundManager.Binder.UnbindGameObjectAllSounds(_attackBtn.gameObject);
        Game.SoundManager.Binder.UnbindGameObjectAllSounds(_backBtn.gameObject);
	}

	public override void OnExit()
	{
        base.OnExit();
        // Clears the award icons on exit. UpdateView writes them again on the next entry.
        _awardContent.text = string.Empty;
	}
	#endregion
}
