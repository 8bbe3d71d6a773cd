/*
 * Runs a five-slot summon screen. Init looks up the UI pieces and attaches a SummonPos component
 * to each slot, and OnEnter rebuilds every slot from the view model's set dictionary; when the
 * view is not opened for a new focus, it first restores a locally saved record. A slot click
 * selects it, and confirm asks the view model to summon a hero into that slot. The result plays a
 * centre animation and then reveals the hero in the slot. After each summon, _isRedeem becomes
 * false, so the next slot can only be picked after paying through the cost panel. The bottom area
 * switches between the confirm, cost and end panels based on the summoned-hero count and
 * _isRedeem.
 */
using DG.Tweening;
using EasingCore;
using Spine.Unity;
using SRF;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A full-screen modal view. Init must run before OnEnter, because OnEnter uses summonPanelAC, the
/// slot dictionary and _viewModel, which Init creates.
/// </summary>
public class SummonView : BaseView
{
    public const string UI_RES_NAME = "SummonPanel";

    Image _clickMask;
    GameObject _bottomBG;
    UIComponents _confirmComponent;
    UIComponents _costComponent;
    UIComponents _endComponent;

    UIButton _confirmButton;
    UIButton _returnButton;
    UIButton _summonButton;
    UIButton _closeButton;
    UIButton _testButton;

    UIText _descriableText_1;
    UIText _descriableText_2;
    UIText _costText;          
    UIText _endDescriableText;
    UIText _SummonDescriableText;
    IconText _costDescriableText;
    Image _currencyImage;

    SummonPos _summonPos_1;
    SummonPos _summonPos_2;
    SummonPos _summonPos_3;
    SummonPos _summonPos_4;
    SummonPos _summonPos_5;

    SummonPos _currentSelectSummonPos;

    GameObject _centerSummonColorPos;
    GameObject _centerRarityEffectPos;
    GameObject _centerColorEffectPos;

    SummonViewModel _viewModel;

    /// <summary>
    /// Maps slot keys 1 to 5 to their SummonPos. RefreshSummonColors indexes this map with the keys
    /// of the ActorSummonSet dictionary, so both must use the same numbering.
    /// </summary>
    Dictionary<int, SummonPos> _summonPosDic = new Dictionary<int, SummonPos>();
    int _focusId;
    /// <summary>
    /// Price list indexed by _summonHeroCount, so entry i is the price of the redeem that follows
    /// the i-th summoned hero.
    /// </summary>
    List<Money> _costMoneies;
    /// <summary>
    /// True means a slot may be selected and confirmed. False means the cost panel is shown and
    /// RedeemSummon must succeed before the next pick.
    /// </summary>
    bool _isRedeem = true;
    bool _isSummoningColorSpheres;
    bool _isSummoningHero;
    Dictionary<int, ActorSummonSet> _actorSummonSetDic;
    /// <summary>
    /// Counts the slots that hold a hero. It is reset in OnEnter, recounted in RefreshSummonColors
    /// and raised by each successful summon; reaching SUMMON_MAX_AMOUNT shows the end panel.
    /// </summary>
    int _summonHeroCount = 0;

    const int SUMMON_MAX_AMOUNT = 5;
    /// <summary>
    /// Read from the view's data on entry. When true, the start animation plays and newly loaded
    /// colour spheres are not put into idle.
    /// </summary>
    bool _isNewFocus = false;

    SummonPanelAnimatorController summonPanelAC;

    /// <summary>
    /// Holds the routine that waits for the hero dialog to close, so that Stop can halt it.
    /// </summary>
    Coroutine _coroutine;
    /// <summary>
    /// Set on pointer down over a selectable slot. It blocks touch feedback on any other slot until
    /// exit or click clears it.
    /// </summary>
    bool _isTouch = false;

    SummonPosAnimatorController _centerSummonPosAC;

    public override void Init()
    {
        base.Init();
        InitComponent();
        InitSummonColorPos();

        _viewModel = Game.ViewModelManager.summonViewModel;
        // The cost list is loaded once here, and every later price lookup indexes this same list.
        _costMoneies = ConfigValue.GetSummonCost();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    public override void OnBackKeyHandler()
    {
        // The back key acts only while the cost panel is visible, and then behaves like the return
        // button. In every other panel state it is ignored.
        if (_costComponent.gameObject.activeSelf)
        {
            OnClickReturnButton(_returnButton.gameObject);
        }
    }

    private void InitComponent()
    {
        // Every reference is taken by a fixed array index. objs 0 to 4 are the slots used in
        // InitSummonColorPos, 5 is the bottom background, 6 to 8 are the three bottom panels and 9
        // to 11 are the centre anchors. Reordering the prefab's lists breaks these bindings.
        _bottomBG = uiComponents.objs[5];
        _confirmComponent = uiComponents.objs[6].GetComponent<UIComponents>();
        _costComponent = uiComponents.objs[7].GetComponent<UIComponents>();
        _endComponent = uiComponents.objs[8].GetComponent<UIComponents>();
        _SummonDescriableText = uiComponents.texts[0] as UIText;
        var circleOutline = _SummonDescriableText.GetComponent<CircleOutline>();
        circleOutline.circleCount = 4;
        circleOutline.firstSample = 0;
        circleOutline.sampleIncrement = 3;
        // The name of currency id 21 fills both format arguments of the localized line.
        Currency currency = DataHelper.GetCurrency(21);
        _SummonDescriableText.text = Game.LOC_TEXT_N("SUMMON_VIEW_18", currency.name, currency.name);

        _confirmButton = _confirmComponent.buttons[0] as UIButton;
        _confirmButton.buttonText.text = Game.LOC_TEXT("BTN_01");
        _descriableText_1 = _confirmComponent.texts[0] as UIText;
        _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_01");
        _descriableText_2 = _confirmComponent.texts[1] as UIText;
        _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_02");

        _returnButton = _costComponent.buttons[0] as UIButton;
        _returnButton.buttonText.text = Game.LOC_TEXT("BTN_04");
        _summonButton = _costComponent.buttons[1] as UIButton;
        _summonButton.buttonText.text = Game.LOC_TEXT("BTN_15");
        _costDescriableText = _costComponent.texts[0] as IconText;
        _costText = _costComponent.texts[1] as UIText;
        _currencyImage = _costComponent.images[0];

        _closeButton = _endComponent.buttons[0] as UIButton;
        _closeButton.buttonText.text = Game.LOC_TEXT("BTN_69");
        _endDescriableText = _endComponent.texts[0] as UIText;
        _endDescriableText.text = Game.LOC_TEXT("SUMMON_VIEW_14");

        _centerSummonColorPos = uiComponents.objs[9];
        _centerRarityEffectPos = uiComponents.objs[10];
        _centerColorEffectPos = uiComponents.objs[11];

        _clickMask = uiComponents.images[0];

        _testButton = uiComponents.buttons[0] as UIButton;

        // Added at runtime rather than found on the prefab. OnEnter re-initializes it on every
        // entry.
        summonPanelAC = gameObject.AddComponent<SummonPanelAnimatorController>();
    }

    private void InitSummonColorPos()
    {
        // Each slot object receives a new SummonPos, which is initialized and stored under keys 1
        // to 5 in objs order. Dictionary.Add throws on a repeated key, so this method must run
        // only once per instance.
        _summonPos_1 = uiComponents.objs[0].AddComponent<SummonPos>();
        _summonPos_1.Initialize();
        _summonPosDic.Add(1, _summonPos_1);
        _summonPos_2 = uiComponents.objs[1].AddComponent<SummonPos>();
        _summonPos_2.Initialize();
        _summonPosDic.Add(2, _summonPos_2);
        _summonPos_3 = uiComponents.objs[2].AddComponent<SummonPos>();
        _summonPos_3.Initialize();
        _summonPosDic.Add(3, _summonPos_3);
        _summonPos_4 = uiComponents.objs[3].AddComponent<SummonPos>();
        _summonPos_4.Initialize();
        _summonPosDic.Add(4, _summonPos_4);
        _summonPos_5 = uiComponents.objs[4].AddComponent<SummonPos>();
        _summonPos_5.Initialize();
        _summonPosDic.Add(5, _summonPos_5);

        foreach (var pos in _summonPosDic)
        {
            // Down, exit and click work together: down shows touch feedback, exit cancels it, and
            // click changes the selection.
            UIEventTrigger.Get(pos.Value).onClick = OnClickSummonPos;
            UIEventTrigger.Get(pos.Value).onDown = OnDownSummonPos;
            UIEventTrigger.Get(pos.Value).onExit = OnExitSummonPos;
            Game.SoundManager.Binder.BindGameObjectClickSound(pos.Value.gameObject, "audio_summon_click");
        }
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The panel animator is reset before either the start animation or the idle animation is
        // chosen below.
        summonPanelAC.Initialize();

        // data must be a boxed bool. Unboxing null or any other type throws here.
        _isNewFocus = (bool)data;
        Game.SoundManager.SetBGMVolume(0.1f);
        Game.SoundManager.PlayBGM("audio_bgm_summon");
        // Cleared before RefreshSummonColors recounts the heroes. Otherwise the count would grow
        // on every re-entry.
        _summonHeroCount = 0;

        if (_isNewFocus)
        {
            _isRedeem = true;
            summonPanelAC.PlayStartSummonAnimation();
            Game.SoundManager.PlaySound("audio_summon_start");
        }
        else
        {
            // For a focus that was already running, a stored local record replaces the view
            // model's record and supplies the redeem flag. Without one, the current record and the
            // previous _isRedeem are kept.
            var localSummon = LocalSummon.GetLocalSummon();
            if (localSummon != null)
            {
                _viewModel.actorSummonRecord = localSummon.localActorSummonRecord;
                _isRedeem = localSummon.isReddem;
            }
            summonPanelAC.PlayIdleAnimation();
        }

        // Fetched before RefreshSummonColors iterates it. RefreshBottomBG then depends on the hero
        // count that this iteration produces.
        _actorSummonSetDic = _viewModel.GetActorSummonSetDic();

        RefreshSummonColors();
        RefreshBottomBG();

        // Read after the local record may have replaced actorSummonRecord, so later summon, redeem
        // and end calls use the restored focus.
        _focusId = _viewModel.actorSummonRecord.summonFocusId;
    }

    public override void OnExit()
    {
        base.OnExit();
        // Destroys the instantiated sphere and centre objects and returns the panel to idle. The
        // slots' Clean then removes their skeletons, so the next entry starts fresh.
        ClearSummonPosEffects();
        summonPanelAC.PlayIdleAnimation();
        Game.SoundManager.PlayBGM("audio_bgm_main");
        foreach (var pos in _summonPosDic.Values)
        {
            pos.Clean();
        }
    }

    public override void Stop()
    {
        base.Stop();
        // DOTween.KillAll stops every running tween in the game, including the reveal sequences
        // scheduled in PlaySummonHeroAnimation.
        DOTween.KillAll();

        if (_coroutine != null)
        {
            Game.Mono.StopCoroutine(_coroutine);
        }
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_confirmButton).onClick = OnClickConfirmButton;
        UIEventTrigger.Get(_summonButton).onClick = OnClickSummonButton;
        UIEventTrigger.Get(_returnButton).onClick = OnClickReturnButton;
        UIEventTrigger.Get(_closeButton).onClick = OnClickCloseButton;
        UIEventTrigger.Get(_testButton).onClick = OnClickTestButton;

        // Return and close play the cancel sound; other buttons keep their default click sound.
        Game.SoundManager.Binder.BindGameObjectClickSound(_returnButton.gameObject, "audio_button_cancel");
        Game.SoundManager.Binder.BindGameObjectClickSound(_closeButton.gameObject, "audio_button_cancel");
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_confirmButton).onClick = null;
        UIEventTrigger.Get(_summonButton).onClick = null;
        UIEventTrigger.Get(_returnButton).onClick = null;
        UIEventTrigger.Get(_closeButton).onClick = null;
    }

    private void RefreshSummonColors()
    {
        // Does nothing when the focus id is 0 or no set dictionary exists, which leaves the count
        // at 0. Otherwise each set refreshes the slot with its key, and sets with a non-zero
        // heroId are counted; for example, heroes in slots 2 and 4 give a count of 2. A key
        // outside 1 to 5 throws KeyNotFoundException.
        if (_viewModel.actorSummonRecord.summonFocusId != 0 && _actorSummonSetDic != null)
        {
            foreach (var colorSet in _actorSummonSetDic)
            {
                _summonPosDic[colorSet.Key].RefreshSummonPos(colorSet.Value, _isNewFocus, _isRedeem);
                if (colorSet.Value.heroId != 0)
                {
                    _summonHeroCount++;
                }
            }
        }
    }

    private void RefreshBottomBG()
    {
        // Picks exactly one bottom panel. Count 5 shows the end panel. Count 2 with _isRedeem true
        // shows the confirm panel. Count 2 with _isRedeem false shows the cost panel priced from
        // _costMoneies[2].
        if (_summonHeroCount == SUMMON_MAX_AMOUNT)
        {
            _endComponent.gameObject.SetActive(true);
            _confirmComponent.gameObject.SetActive(false);
            _costComponent.gameObject.SetActive(false);
        }
        else
        {
            if (_isRedeem)
            {
                _confirmComponent.gameObject.SetActive(true);
                _endComponent.gameObject.SetActive(false);
                _costComponent.gameObject.SetActive(false);
                // Updates the confirm text and the button's enabled state for the current
                // selection, then restores slot brightness only while nothing is selected.
                RefreshSelectSummonConfirmView();
                if (_currentSelectSummonPos == null)
                {
                    SetSummonPosUnDark();
                }
            }
            else
            {
                // The price is filled in before the cost panel is shown. Slots are darkened here
                // only when no selection exists; the reveal sequence does the darkening itself
                // when a selection is still set.
                RefreshCostView();
                _confirmComponent.gameObject.SetActive(false);
                _endComponent.gameObject.SetActive(false);
                _costComponent.gameObject.SetActive(true);
                if (_currentSelectSummonPos == null)
                {
                    SetSummonPosDark();
                }
            }
        }
    }

    private void RefreshSelectSummonConfirmView()
    {
        // With a selection, the slot's colour picks the text pair. Colour 3 maps to the 04/08 keys
        // and colour 2 to the 05/09 keys, so the keys do not follow the colour numbers. Any colour
        // other than 1 to 4 falls back to the default pair.
        if (_currentSelectSummonPos != null)
        {
            int currentColor = _currentSelectSummonPos.color;
            switch (currentColor)
            {
                case 1:
                    _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_03");
                    _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_07");
                    break;
                case 3:
                    _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_04");
                    _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_08");
                    break;
                case 2:
                    _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_05");
                    _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_09");
                    break;
                case 4:
                    _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_06");
                    _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_10");
                    break;
                default:
                    _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_01");
                    _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_02");
                    break;
            }

            // The trigger may be absent, so it is looked up before being enabled. Enabling it lets
            // OnClickConfirmButton fire.
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = true;
            }

            foreach (var image in _confirmButton.GetComponents<MaskableGraphic>())
            {
                UIUtils.UnGreyImage(image);
            }
        }
        else
        {
            _descriableText_1.text = Game.LOC_TEXT("SUMMON_VIEW_01");
            _descriableText_2.text = Game.LOC_TEXT("SUMMON_VIEW_02");
            // Without a selection, the trigger is disabled and the button greyed. This keeps
            // OnClickConfirmButton from running with no slot to read.
            if (_confirmButton.GetComponent<UIEventTrigger>() != null)
            {
                _confirmButton.GetComponent<UIEventTrigger>().enabled = false;
            }

            foreach (var image in _confirmButton.GetComponents<MaskableGraphic>())
            {
                UIUtils.DarkImage(image);
            }
        }
    }

    private void SetSummonPosDark()
    {
        // Acts only in the paying state. It skips slots whose sphere has not finished loading
        // (summonPosAC still null) and slots that already hold a hero.
        if (!_isRedeem)
        {
            foreach (var pos in _summonPosDic)
            {
                if (pos.Value.summonPosAC != null)
                {
                    if (!pos.Value.isSummoned)
                    {
                        pos.Value.SummonPosDark();
                    }
                }
            }
        }
    }

    private void SetSummonPosUnDark()
    {
        // Mirrors SetSummonPosDark for the redeemable state. It restores the idle look on loaded,
        // unsummoned slots.
        if (_isRedeem)
        {
            foreach (var pos in _summonPosDic)
            {
                if (pos.Value.summonPosAC != null)
                {
                    if (!pos.Value.isSummoned)
                    {
                        pos.Value.SummonPosUnDark();
                    }
                }
            }
        }
    }

    private void RefreshCostView()
    {
        // The price index is the hero count, so the count must stay below the list length.
        // Example: balance 300 and price 100 show "300 → 200". Balance 50 and price 100 show "50 →
        // 50" with both numbers in the first colour, because the payment cannot go through.
        Money currentMoney = _costMoneies[_summonHeroCount];
        _costDescriableText.StyleName = "1_48_C001_4_C005";
        _costDescriableText.text = Game.LOC_TEXT_N("SUMMON_VIEW_11", currentMoney.currency.resource.icon1, currentMoney.amount);
        UIUtils.SetSprite(_currencyImage, currentMoney.currency.resource.icon1);

        var curMoney = GameData.actor.GetMoney(currentMoney.currency.id);
        if ((curMoney - currentMoney.amount) < 0)
        {
            _costText.text = string.Format("<color=#FF6161FF>{0}</color><color=#FF6161FF> → {1}</color>", curMoney, curMoney);
        }
        else
        {
            _costText.text = string.Format("<color=#FFFFFFFF>{0}</color><color=#FFC51DFF> → {1}</color>", curMoney, curMoney - currentMoney.amount);
        }
    }

    private void OnDownSummonPos(GameObject go)
    {
        var summonPos = go.GetComponent<SummonPos>();
        // Touch feedback appears only when no other touch is active and the slot is free,
        // unselected and pickable.
        if (!_isTouch && !summonPos.isSelectStatus && !summonPos.isSummoned && _isRedeem)
        {
            summonPos.summonPosAC.PlayTouch();

            _isTouch = true;
        }
    }

    private void OnExitSummonPos(GameObject go)
    {
        var summonPos = go.GetComponent<SummonPos>();
        // Restores idle only for the touch that is still active. A selected slot keeps its select
        // animation.
        if (_isTouch && !summonPos.isSelectStatus && _isRedeem)
        {
            summonPos.summonPosAC.PlayIdle();
            _isTouch = false;
        }
    }

    private void OnClickSummonPos(GameObject go)
    {
        // Cleared first, so the next pointer down can show feedback again even if this click
        // returns early.
        _isTouch = false;
        var summonPos = go.GetComponent<SummonPos>();

        // Summoned slots and the paying state ignore clicks.
        if (summonPos.isSummoned || (!_isRedeem))
            return;

        // Three cases. With nothing selected, the slot is selected. Clicking the same slot
        // deselects it. A different slot deselects the old one and selects the new one. The
        // isSelectStatus setter plays the matching slot animations.
        if (_currentSelectSummonPos == null)
        {
            _currentSelectSummonPos = summonPos;
            _currentSelectSummonPos.isSelectStatus = true;
        }
        else if(_currentSelectSummonPos == summonPos)
        {
            summonPos.isSelectStatus = false;
            _currentSelectSummonPos = null;
        }
        else
        {
            _currentSelectSummonPos.isSelectStatus = false;
            _currentSelectSummonPos = summonPos;
            _currentSelectSummonPos.isSelectStatus = true;
        }

        // Refreshes the confirm texts and button for the new selection.
        RefreshBottomBG();
    }

    private void OnClickConfirmButton(GameObject go)
    {
        // Reachable only with a selection, because the confirm trigger is disabled otherwise.
        int slot = _currentSelectSummonPos.slot;
        _viewModel.SummonHero(_focusId, slot, (actorHero) =>
        {
            // In the success callback, the view first switches to the paying state and then raises
            // the count. This way the RefreshBottomBG inside PlaySummonHeroAnimation shows the
            // next price, or the end panel after the fifth hero. The selection is cleared only
            // after that call, so the refresh still sees a selection and skips darkening; the
            // reveal sequence darkens the slots later.
            _isRedeem = false;
            _summonHeroCount++;
            PlaySummonHeroAnimation(_currentSelectSummonPos, actorHero);
            _currentSelectSummonPos = null;
        });
    }

    private void OnClickSummonButton(GameObject go)
    {
        // Checks the balance against the price for the current count. When the balance is short,
        // an alert offers a link to the shop instead.
        Money currentMoney = _costMoneies[_summonHeroCount];
        var curMoney = GameData.actor.GetMoney(currentMoney.currency.id);
        if (curMoney >= currentMoney.amount)
        {
            // When already redeemable, the click does nothing. A paid redeem restores the
            // redeemable state and then redraws the bottom panels.
            if (!_isRedeem)
            {
                // The redeem number is one-based. After one summoned hero, for example, this sends
                // 2.
                int redeemCount = _summonHeroCount + 1;
                Log.Debug(">>>>>>>>>>>>>>>>当前兑换次数:" + redeemCount);
                _viewModel.RedeemSummon(_focusId, redeemCount, () =>
                {
                    _isRedeem = true;
                    RefreshBottomBG();
                });
            }
        }
        else
        {
            var alertView = Game.ViewManager.ShowView<AlertView>();
            alertView.SetContent(Game.LOC_TEXT_N("TIPS_STAMINA_VIEW_06", currentMoney.currency.name))
                .SetRedLabel(Game.LOC_TEXT("BTN_02"))
                .SetBlueLabel(Game.LOC_TEXT_N("BTN_55"))
                .SetBlueBtnHandler(() =>
                {
                    Game.ViewManager.OpenShopView();
                });
        }
    }

    private void OnClickReturnButton(GameObject go)
    {
        // Opens the end view for the current focus on top of this one; this view's state is left
        // unchanged.
        Game.ViewManager.ShowView<SummonEndView>(_viewModel.actorSummonRecord.summonFocusId);
    }

    private void OnClickCloseButton(GameObject go)
    {
        // After the summon ends, a missing record list is reloaded through OpenSummonView first.
        // Both paths then clear all views and show MainSummonView.
        _viewModel.EndSummon(_focusId, () =>
        {
            if (_viewModel.actorSummonRecords == null)
            {
                _viewModel.OpenSummonView(() =>
                {
                    Game.ViewManager.RemoveAllView();
                    Game.ViewManager.ShowView<MainSummonView>();
                });
            }
            else
            {
                Game.ViewManager.RemoveAllView();
                Game.ViewManager.ShowView<MainSummonView>();
            }
        });
    }

    private void OnClickTestButton(GameObject go)
    {
        // Logs out through the SDK, with LoginAsync.LogoutOver as its completion handler.
        Game.sdk.Logout(LoginAsync.LogoutOver);
    }

    private void PlaySummonHeroAnimation(SummonPos summonPos, ActorHero ah)
    {
        // The centre callback runs once the rarity effect prefab loads. It schedules the dialog
        // and the reveal on a DOTween sequence. Above three stars, they fire at 3.1 and 4 seconds;
        // otherwise at 2.6 and 3.2 seconds.
        CreateCenterSummonPos(summonPos, ah,()=>
        {
            Sequence seq = DOTween.Sequence();
            if (ah.star > 3)
            {
                Game.SoundManager.PlaySound("audio_summon_four_star_loop");
                seq.InsertCallback(3.1f, () =>
                {
                    Game.ViewManager.ShowView<SummonHeroDialogView>(ah.id);
                });
                seq.InsertCallback(4f, () =>
                {
                    // At reveal time, the remaining spheres are darkened, the hero is set into the
                    // slot, and a routine is started that waits for the dialog to close.
                    SetSummonPosDark();
                    summonPos.SetSummonHeroAnimation(ah);
                    _coroutine = Game.Mono.StartCoroutine(CloseCallBack(summonPos));
                });
            }
            else
            {
                Game.SoundManager.PlaySound("audio_summon_three_star_loop");
                seq.InsertCallback(2.6f, () =>
                {
                    Game.ViewManager.ShowView<SummonHeroDialogView>(ah.id);
                });
                seq.InsertCallback(3.2f, () =>
                {
                    SetSummonPosDark();
                    summonPos.SetSummonHeroAnimation(ah);
                    _coroutine = Game.Mono.StartCoroutine(CloseCallBack(summonPos));
                });
            }
        });

        // These steps run immediately, before either prefab loads: the spheres disappear, the
        // panel animates, and the slot is marked summoned and unselected.
        PlaySummonColorsDisappear();

        summonPanelAC.PlaySummonHeroAnimation();
        summonPos.isSummoned = true;
        // The setter plays the slot's unselect animation through summonPosAC.
        summonPos.isSelectStatus = false;
        RefreshBottomBG();
    }

    IEnumerator CloseCallBack(SummonPos summonPos)
    {
        // The dialog view is fetched once. Its GameObject's active state is then polled each frame
        // until it goes inactive, and only then does the slot play its prepare animation.
        SummonHeroDialogView heroDialogView = Game.ViewManager.GetView<SummonHeroDialogView>();
        yield return new WaitUntil(() => { return heroDialogView.gameObject.activeSelf == false; });
        summonPos.PlayHeroPrepareAnimation();
    }

    private void PlaySummonColorsDisappear()
    {
        foreach (var summonPos in _summonPosDic)
        {
            // Spheres load asynchronously, so slots without a controller yet are skipped.
            if (summonPos.Value.summonPosAC != null)
            {
                summonPos.Value.summonPosAC.PlayDisappear();
            }
        }
    }

    private void CreateCenterSummonPos(SummonPos summonPos,ActorHero ah,Action callBack)
    {
        // Only the first child of each centre anchor is destroyed, which clears the previous
        // summon's effects. Destroy takes effect at the end of the frame.
        if (_centerSummonColorPos.transform.childCount != 0)
        {
            Destroy(_centerSummonColorPos.transform.GetChild(0).gameObject);
        }

        if (_centerColorEffectPos.transform.childCount != 0)
        {
            Destroy(_centerColorEffectPos.transform.GetChild(0).gameObject);
        }

        string rarityPrefabName,centerSummonPosPrefabName;
        // Heroes above three stars get a colour-specific rarity effect and the rarity anchor's
        // first child is turned on. Lower-star heroes get the generic effect and that child is
        // turned off. Either way, the anchor must already contain a child, or GetChild throws.
        if (ah.star > 3)
        {
            switch (summonPos.color)
            {
                case 1:
                    rarityPrefabName = "SummonPanel_Summon_Color_1";
                    break;
                case 2:
                    rarityPrefabName = "SummonPanel_Summon_Color_2";
                    break;
                case 3:
                    rarityPrefabName = "SummonPanel_Summon_Color_3";
                    break;
                case 4:
                    rarityPrefabName = "SummonPanel_Summon_Color_4";
                    break;
                default:
                    rarityPrefabName = "SummonPanel_summon";
                    break;
            }
            _centerRarityEffectPos.transform.GetChild(0).gameObject.SetActive(true);
        }
        else
        {
            rarityPrefabName = "SummonPanel_summon";
            _centerRarityEffectPos.transform.GetChild(0).gameObject.SetActive(false);
        }

        // The centre sphere follows the slot colour, and unknown colours use colour 1.
        switch (summonPos.color)
        {
            case 1:
                centerSummonPosPrefabName = "SummonPanel_Center_Color_1";
                break;
            case 2:
                centerSummonPosPrefabName = "SummonPanel_Center_Color_2";
                break;
            case 3:
                centerSummonPosPrefabName = "SummonPanel_Center_Color_3";
                break;
            case 4:
                centerSummonPosPrefabName = "SummonPanel_Center_Color_4";
                break;
            default:
                centerSummonPosPrefabName = "SummonPanel_Center_Color_1";
                break;
        }

        // The two prefabs load independently. The callBack depends only on the rarity effect load,
        // so the reveal timing starts from that load, whatever happens to the centre sphere.
        PrefabUtils.GetGameObjectAsync(centerSummonPosPrefabName, (go) =>
        {
            go.transform.SetParent(_centerSummonColorPos.transform, false);
            // Adding the controller while the object is inactive defers its Awake until the
            // SetActive(true) on the following line.
            go.gameObject.SetActive(false);
            _centerSummonPosAC = go.AddComponent<SummonPosAnimatorController>();
            go.SetActive(true);
            // For heroes above three stars, the centre rarity animation starts 1.3 seconds after
            // the centre prefab appears.
            if (ah.star > 3)
            {
                Utils.SetTimeout(() => {
                    _centerSummonPosAC.Initialize();
                    _centerSummonPosAC.PlayCenterSummonPosRarity();
                }, 1.3f);
            }
        });

        PrefabUtils.GetGameObjectAsync(rarityPrefabName, (go) =>
        {
            go.transform.SetParent(_centerColorEffectPos.transform, false);
            callBack?.Invoke();
        });
    }

    private void ClearSummonPosEffects()
    {
        // Only the first child under each slot's sphere anchor and under each centre anchor is
        // removed.
        foreach (var pos in _summonPosDic)
        {
            if (pos.Value.summonColorPos.transform.childCount != 0)
            {
                var summonPosObj = pos.Value.summonColorPos.transform.GetChild(0).gameObject;
                Destroy(summonPosObj);
            }
        }
        if(_centerSummonColorPos.transform.childCount != 0)
        {
            var summonPosObj = _centerSummonColorPos.transform.GetChild(0).gameObject;
            Destroy(summonPosObj);
        }

        if (_centerColorEffectPos.transform.childCount != 0)
        {
            var summonColorObj = _centerColorEffectPos.transform.GetChild(0).gameObject;
            Destroy(summonColorObj);
        }
    }

    /// <summary>
    /// Holds per-slot state and visuals. RefreshSummonPos fills it from a server set, or
    /// SetSummonHeroAnimation fills it after a live summon. Colour animations go through
    /// summonPosAC, which exists only after the sphere prefab has loaded.
    /// </summary>
    class SummonPos : CustomComponent
    {
        public Image starImage;
        public GameObject heroPos;
        public GameObject summonColorPos;
        GameObject _heroAnimationObj;
        int _color;
        bool _isNew;
        public int color {
            get { return _color; }
            set { _color = value; }
        }
        public bool isNew
        {
            get { return _isNew; }
            // Setting it also shows or hides the tip object, so InitComponent must have run before
            // any assignment.
            set { _tipAnimation.gameObject.SetActive(value);_isNew = value; }
        }
        public int slot;
        public ActorSummonSet actorSummonSet;

        public bool isSummoned;
        public ActorHero _summonActorHero;
        bool _isSelectStatus;
        /// <summary>
        /// Both branches call into summonPosAC, so assigning this property requires the sphere to
        /// be loaded.
        /// </summary>
        public bool isSelectStatus
        {
            get { return _isSelectStatus; }
            set
            {
                _isSelectStatus = value;
                if (_isSelectStatus)
                {
                    SetSummonPosSelectStatus();
                }
                else
                {
                    SetSummonPosUnSelectStatus();
                }
            }
        }
        /// <summary>
        /// Null until CreateSummonColor's load completes. It stays null for slots refreshed with a
        /// hero.
        /// </summary>
        public SummonPosAnimatorController summonPosAC;
        bool _isNewFocus;
        bool _isRedeem;

        GameObject _tipAnimation;

        protected override void InitComponent()
        {
            base.InitComponent();

            // Takes the star image and the hero, sphere and tip objects by fixed index. Clicks on
            // the hero object open the detail view.
            starImage = uiComponents.images[0];
            heroPos = uiComponents.objs[0];
            summonColorPos = uiComponents.objs[1];
            _tipAnimation = uiComponents.objs[2];

            UIEventTrigger.Get(heroPos).onClick = OnClickHero;
        }

        void OnClickHero(GameObject go)
        {
            // Opens the detail view only after a hero has been assigned, passing the converted
            // hero paired with 1.
            if(_summonActorHero != null)
            {
                var heroData = FigureVO.TransformActorHero(_summonActorHero);
                var heroDataTuple = new Tuple<FigureVO, int>(heroData, 1);
                Game.ViewManager.OpenHeroDetailView(heroDataTuple);
            }
        }

        private void CreateSummonColor()
        {
            string prefabName;
            // Picks the sphere prefab by colour, defaulting to colour 1.
            switch (_color)
            {
                case 1:
                    prefabName = "SummonPanel_Color_1";
                    break;
                case 2:
                    prefabName = "SummonPanel_Color_2";
                    break;
                case 3:
                    prefabName = "SummonPanel_Color_3";
                    break;
                case 4:
                    prefabName = "SummonPanel_Color_4";
                    break;
                default:
                    prefabName = "SummonPanel_Color_1";
                    break;
            }

            PrefabUtils.GetGameObjectAsync(prefabName, (go) =>
            {
                go.transform.SetParent(summonColorPos.transform, false);
                summonPosAC = go.AddComponent<SummonPosAnimatorController>();
                summonPosAC.Initialize();

                // A new focus leaves the start animation to the panel. Otherwise the sphere goes
                // idle, and it is darkened as well in the paying state. For example, re-entering
                // with _isRedeem false gives idle and then dark.
                if (!_isNewFocus)
                {
                    summonPosAC.PlayIdle();
                    if (!_isRedeem)
                    {
                        summonPosAC.SetSummonColorDark();
                    }
                }
            });
        }

        private void SetHeroAnimationByName(string animationName)
        {
            // An empty name hides the hero object and loads nothing.
            if (string.IsNullOrEmpty(animationName))
            {
                heroPos.gameObject.SetActive(false);
                return;
            }

            heroPos.gameObject.SetActive(true);
            // Clean removes the component on exit.
            SkeletonGraphic skeleton = heroPos.GetComponent<SkeletonGraphic>();
            if (skeleton == null) skeleton = heroPos.AddComponent<SkeletonGraphic>();

            // The fade-out and the asset load run in parallel. Each one raises loadedCount, and
            // the skeleton is rebuilt only when the count reaches 2 with an asset present.
            // Example: the asset arrives first, the count is 1 and the asset is kept; the fade
            // then finishes, the count is 2 and the rebuild runs.
            int loadedCount = 0;
            SkeletonDataAsset skeletonAsset = null;
            Action<int, SkeletonDataAsset> refreshImpl = (count, asset) =>
            {
                // The fade callback passes null, so ?? keeps any asset that has already arrived.
                // If the load itself yields null, no rebuild happens.
                skeletonAsset = skeletonAsset ?? asset;
                if (count < 2 || skeletonAsset == null)
                {
                    return;
                }
                
                // The old skeleton is cleared and the new data is set to loop "stand" from the
                // start. The graphic is then faded back in over 0.2 seconds.
                skeleton.Clear();
                skeleton.startingAnimation = "stand";
                skeleton.startingLoop = true;
                skeleton.raycastTarget = false;
                skeleton.skeletonDataAsset = skeletonAsset;
                skeleton.Initialize(false);
                skeleton.SetMaterialDirty();
                skeleton.DOFade(1f, 0.2f);
            };
            
            skeleton.DOFade(0, 0.2f).OnComplete(() =>
            {
                loadedCount++;
                refreshImpl(loadedCount, null);
            });
            Game.AssetManager.GetAsset(animationName + "_SkeletonData", (SkeletonDataAsset asset) =>
            {
                loadedCount++;
                refreshImpl(loadedCount, asset);
            });
        }

        private void SetSummonHerostar(int star)
        {
            // The sprite name is built from the star count, for example "star_level_4" for four
            // stars.
            UIUtils.SetSprite(starImage, "star_level_" + star);
            starImage.gameObject.SetActive(true);
        }

        public void RefreshSummonPos(ActorSummonSet actorSummonSet,bool isNewFocus,bool isRedeem)
        {
            this.actorSummonSet = actorSummonSet;
            color = actorSummonSet.color;
            slot = actorSummonSet.slot;
            _isNewFocus = isNewFocus;
            _isRedeem = isRedeem;
            // Reset on every refresh and then set again only for slots that hold a hero.
            isNew = false;

            // A non-zero heroId means the slot was already summoned. It shows the hero, stars and
            // new flag and loads no sphere, so summonPosAC stays null.
            if (actorSummonSet.heroId != 0)
            {
                _summonActorHero = GameData.actor.GetActorHero(actorSummonSet.actorHeroId);
                var heroInfo = DataHelper.GetHero(actorSummonSet.heroId);
                SetHeroAnimationByName(heroInfo.resource.animation);
                heroPos.gameObject.SetActive(true);

                UIUtils.SetSprite(starImage, "star_level_" + actorSummonSet.star);
                starImage.gameObject.SetActive(true);
                isSummoned = true;

                if (GameData.actor.CheckNewHero(actorSummonSet.heroId))
                {
                    isNew = true;
                }
                else
                {
                    isNew = false;
                }
            }
            else
            {
                // An empty slot hides the hero and stars and loads its colour sphere.
                heroPos.gameObject.SetActive(false);
                starImage.gameObject.SetActive(false);
                CreateSummonColor();
                isSummoned = false;
            }
        }

        public void SetSummonHeroAnimation(ActorHero ah)
        {
            // Records the summoned hero and shows its star sprite. When hero data exists, it also
            // loads the animation and sets the new flag.
            _summonActorHero = ah;
            SetSummonHerostar(ah.star);

            if (ah.GetHero() != null)
            {                
                if (ah.GetHero().resource != null)
                {
                    SetHeroAnimationByName(ah.GetHero().resource.animation);
                }
                
                if (GameData.actor.CheckNewHero(ah.heroId))
                {
                    isNew = true;
                }
                else
                {
                    isNew = false;
                }
            }
            else
            {
                // Missing hero data only logs an error, but the slot is still marked as summoned
                // below.
                Log.Error($"Not find hero {ah.heroId}");
            }

            isSummoned = true;
        }

        public void PlayHeroPrepareAnimation()
        {
            // Needs the SkeletonGraphic that SetHeroAnimationByName added. Plays "skill_1" once,
            // then on its completion switches to looping "stand".
            SkeletonGraphic skeleton = heroPos.GetComponent<SkeletonGraphic>();
            Spine.AnimationState.TrackEntryDelegate OnPrePareEnd = null;
            OnPrePareEnd = (e) =>
            {
                skeleton.AnimationState.SetAnimation(0, "stand", true);
                // The handler removes itself through the captured variable, so later completions
                // do not restart "stand".
                skeleton.AnimationState.Complete -= OnPrePareEnd;
            };

            skeleton.AnimationState.Complete += OnPrePareEnd;
            skeleton.AnimationState.SetAnimation(0, "skill_1", false);
        }

        /// <summary>
        /// These four wrappers all dereference summonPosAC, which is null until the slot's sphere
        /// prefab has loaded.
        /// </summary>
        public void SummonPosDark()
        {
            summonPosAC.SetSummonColorDark();
        }

        public void SummonPosUnDark()
        {
            summonPosAC.PlayIdle();
        }

        public void SetSummonPosSelectStatus()
        {
            summonPosAC.PlaySelectStatus();
        }

        public void SetSummonPosUnSelectStatus()
        {
            summonPosAC.SetUnSelectStatus();
        }

        public override void Clean()
        {
            heroPos.RemoveComponentIfExists<SkeletonGraphic>();
        }
    }
}
