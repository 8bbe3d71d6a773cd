/*
 * Confirms a summon for the focus passed in as a SummonFocusVO. OnEnter shows either the
 * first-free block or the currency block and fills the cost line from the first configured summon
 * cost. The summon button checks barracks space. It then either starts a new summon through the
 * view model or opens the summon view for one still in progress, and closes this dialog when that
 * view calls back. _isCanClick blocks repeated presses until OnExit resets it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SummonConfirmView : Dialog
{
    public const string UI_RES_NAME = "SummonConfirmPanel";
    
    private UIText _titleText;
    private UIText _freeTitleText;
    private UIText _costText;
    private UIText _firstFreeText;

    private UIButton _returnButton;
    private UIButton _summonButton;
    private Image _currencyImage;
    private GameObject _useCurrency;
    private GameObject _freeObj;
    
    private SummonFocusVO _summonFocusVO;
    private SummonViewModel _viewModel;
    private bool _isCanClick = true;

    public SummonConfirmView()
    {
    }
    
    public override void Init()
    {
        base.Init();
        InitComponent();
        _viewModel = Game.ViewModelManager.summonViewModel;
    }
    
    private void InitComponent()
    {
        _titleText = uiComponents.texts[0] as UIText;
        _costText = uiComponents.texts[1] as UIText;
        _freeTitleText = uiComponents.texts[2] as UIText;
        _firstFreeText = uiComponents.texts[3] as UIText;
        _returnButton = uiComponents.buttons[0] as UIButton;
        _summonButton = uiComponents.buttons[1] as UIButton;
        _currencyImage = uiComponents.images[0];
        _useCurrency = uiComponents.objs[0];
        _freeObj = uiComponents.objs[1];
		
        _freeTitleText.text = Game.LOC_TEXT("MAIN_SUMMON_VIEW_03");
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _summonButton.buttonText.text = Game.LOC_TEXT("BTN_15");
        _firstFreeText.text = Game.LOC_TEXT("MAIN_SUMMON_VIEW_04");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _summonFocusVO = data as SummonFocusVO;
        // isFirstSummon sets the two blocks to opposite states, so exactly one of them is visible.
        _freeObj.gameObject.SetActive(_summonFocusVO.isFirstSummon);
        _useCurrency.gameObject.SetActive(!_summonFocusVO.isFirstSummon);
		
        RefreshCurrency();
    }
    
    private void RefreshCurrency()
    {
        List<Money> costs = ConfigValue.GetSummonCost();
        // Only the first cost entry is used. The line shows the amount held and the amount after
        // paying; 300 held with a cost of 100 reads 300 → 200 in two colours.
        Money money = costs[0];
        UIUtils.SetSprite(_currencyImage, money.currency.resource.icon1);
        var currencyCount = GameData.actor.GetMoney(money.currency.id);
        _titleText.text = Game.LOC_TEXT("MAIN_SUMMON_VIEW_02", money.currency.name);
        _costText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", currencyCount, currencyCount - money.amount);
    }
    
    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturn;
        UIEventTrigger.Get(_summonButton).onClick = OnClickSummonButton;
        Game.SoundManager.Binder.BindGameObjectClickSound(_returnButton.gameObject, "audio_button_cancel");
    }
    
    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_returnButton).onClick = null;
        UIEventTrigger.Get(_summonButton).onClick = null;
    }

    public override void OnExit()
    {
        base.OnExit();
        _isCanClick = true;
    }
    
    private void OnClickReturn(GameObject go)
    {
        Close();
    }

    private void OnClickSummonButton(GameObject go)
    {
        if (!_isCanClick)
        {
            return;
        }
        // The flag is cleared before any check and not restored in this method, so even the
        // full-barracks branch ignores further presses until OnExit.
        _isCanClick = false;
        // Summoning is refused once the hero count reaches barrackSize; 50 heroes with 50 slots is
        // refused.
        if (GameData.actor.heroes.Count >= GameData.actor.barrackSize)
        {
            Close();
            var alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(Game.LOC_TEXT("SUMMON_VIEW_19")).SetBlueLabel(Game.LOC_TEXT("BTN_01"));
            return;
        }

        var localSummon = LocalSummon.GetLocalSummon();
        // With no stored local summon, or one marked finished, StartSummon is called and the
        // summon view opens in its callback. An unfinished local summon skips StartSummon and
        // opens the view directly.
        if (localSummon == null || localSummon.isEndSummon)
        {
            _viewModel.StartSummon(_summonFocusVO.focusId, () =>
            {
                Game.ViewManager.OpenSummonView(true,(()=>
                {
                    Close();
                }));
            });
        }
        else
        {
            Game.ViewManager.OpenSummonView(true,(()=>
            {
                Close();
            }));
        }
    }
}
