/*
 * Detail dialog for a special site, built on the same panel as SiteDetailView. On entry it takes
 * the int site id from data, gets the record from the site detail view model, and fills the name,
 * victory conditions, cost and rewards from it. Unlike SiteDetailView, it wraps the conditions in
 * size tags, shows every award type, and binds no click sounds. Attack closes the dialog and then
 * starts combat; back only closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpecialSiteDetailView : Dialog
{
	public const string UI_RES_NAME = @"SiteDetailPanel";

	private UIText _siteNameText;
	private UIText _passLabel;
	private UIText _passContent;
	private UIText _awardLabel;
	private UIText _passAwardLabel;
	private IconText _awardContent;
	private IconText _costText;
	private UIButton _attackBtn;
	private UIButton _backBtn;

	private SiteDetailVO _siteDetailVo;
	private SiteDetailViewModel _viewModel;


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
		// These lookups use the same indices as SiteDetailView. Indices 4 and 5 must be IconText,
		// or the as-casts yield null.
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
	
	public override void AddListener()
	{
		base.AddListener();
		UIEventTrigger.Get(_backBtn).onClick = OnBackBtnClick;
		UIEventTrigger.Get(_attackBtn).onClick = OnAttackBtnClick;
	}

	private void UpdateView()
	{
		// The data must be a boxed int; any other type, or null, makes the unboxing cast throw.
		int siteId = (int)data;
		_siteDetailVo = _viewModel.GetSiteDetailVo(siteId);
		UpdateHeandInfo();
		UpdatePassLables();
		UpdateCostLabel();
		UpdateRwardContentText();
	}

	private void UpdateHeandInfo()
	{
		_siteNameText.text = _siteDetailVo.name;
	}

	private void UpdatePassLables()
	{
		List<string> conditions = _siteDetailVo.victoryConditions;
		String condition = string.Empty;
		// Joins the localized conditions with newlines, with roundLimit as the format argument.
		// For conditions [a, b] the result is LOC(a) + "\n" + LOC(b), and an empty list gives
		// empty content.
		conditions.ForEach(delegate(string str)
		{
			condition = condition != string.Empty ? condition + "\n" + Game.LOC_TEXT(str, _siteDetailVo.roundLimit) : condition + Game.LOC_TEXT(str, _siteDetailVo.roundLimit);
		});
		// The joined text is wrapped in size tags before it is assigned.
		_passContent.text = "<size>" + condition + "</size>";
	}

	private void UpdateRwardContentText()
	{
		// A status of 1 shows only the pass-award label. Any other status shows the award label
		// and the icon list.
		if (_siteDetailVo.status == 1)
		{
			_awardLabel.gameObject.SetActive(false);
			_awardContent.gameObject.SetActive(false);
			_passAwardLabel.gameObject.SetActive(true);
		} else {
			_passAwardLabel.gameObject.SetActive(false);
			List<AwardVO> rewards = _siteDetailVo.rewardList;
			_awardContent.StyleName = @"1_60_C001_4_C002";
			string iconAwards = string.Empty;
			rewards.ForEach(delegate(AwardVO vo)
			{
				// Every award, including type 3, adds a half-scale img tag, a space and its
				// amount. For example, amounts 5 and 10 give two tag/amount pairs with no
				// separator.
				iconAwards += string.Format("<img src={0} scale=0.5 /> {1}", vo.icon, vo.amount);
			});
			_awardContent.text = iconAwards;
			_awardLabel.gameObject.SetActive(true);
			_awardContent.gameObject.SetActive(true);
		}
	}

	private void UpdateCostLabel()
	{
		// The cost icon and amount fill the localized cost template.
		string costString = Game.LOC_TEXT("STIE_TEXT_04", _siteDetailVo.costVo.icon, _siteDetailVo.costVo.amount);
		_costText.StyleName = @"1_40_C005_0_C005"; ;
		_costText.text = costString;
	}

	private void OnAttackBtnClick(GameObject go)
	{
		// Closes first and then passes the cached record to StartCombat.
		Close();
		_viewModel.StartCombat(_siteDetailVo);
	}

	private void OnBackBtnClick(GameObject go)
	{
		Close();
	}
	#endregion
}
