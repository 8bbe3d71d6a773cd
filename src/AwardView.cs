/*
 * Shows a modal panel that presents a queue of awards one at a time. OnEnter unpacks the view data
 * into the award list and a close callback, then ShowAward takes the first entry and shows either
 * a hero head or an icon with a tip, with a scale-and-fade open effect. Each button click plays
 * the close effect and, once it ends, calls ShowAward for the next entry. When the list is empty
 * the view closes through the view manager, and OnExitComplete drops the list and runs the
 * callback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AwardView : BaseView {
    public const string UI_RES_NAME = "AwardPanel";

    protected UIText _tip;
    protected Image _awardImg;
    protected UIText _okLabel;

    /// <summary>
    /// Runs once in OnExitComplete and is then cleared, so it fires only after the last award has
    /// closed the view.
    /// </summary>
    protected Action _closedcallback = null;
    /// <summary>
    /// Consumed from the front by ShowAward; this is the caller's list object, so the caller sees
    /// its entries being removed.
    /// </summary>
    private List<AwardVO> _awardVos;

    private UIButton _blueBtn;

    private GameObject _box;
    private GameObject _article;

    private HeroHeadItem _awardHero;
    protected CanvasGroup _canvasGroup;
    const float _animationTime = 0.2f;
    /// <summary>
    /// Set on click and cleared when the next award shows, so clicks during the close tween are
    /// ignored.
    /// </summary>
    private bool _closing = false;


    public AwardView() {
    }

    public override void Init() {
        base.Init();
        InitCompnent();
        viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
    }

    protected void InitCompnent() {
        // Widgets are bound by position in the prefab's component lists, so reordering those lists
        // changes which widget each field gets.
        _awardImg = uiComponents.images[0];
        _tip = uiComponents.texts[0] as UIText;
        _okLabel = uiComponents.texts[1] as UIText;
        _blueBtn = uiComponents.buttons[0] as UIButton;

        _blueBtn.buttonText.text = Game.LOC_TEXT("BTN_01");

        _box = uiComponents.objs[0];
        _article = uiComponents.objs[1];
        _awardHero = uiComponents.objs[2].AddComponent<HeroHeadItem>();
        _awardHero.Initialize();

        // The open and close fades tween this group's alpha, so one is added when the prefab lacks
        // it.
        _canvasGroup = base.gameObject.GetComponent<CanvasGroup>();
        if (_canvasGroup == null) {
            _canvasGroup = base.gameObject.AddComponent<CanvasGroup>();
        }
    }

    public override void OnEnter() {
        base.OnEnter();
        // The data must be a Tuple of the award list and a callback: other types throw on the
        // cast, and null data throws on pair.First.
        var pair = (Tuple<List<AwardVO>, Action>) data;
        _awardVos = pair.First;
        _closedcallback = pair.Second;
        ShowAward();
    }


    public void ShowAward() {
        _closing = false;
        // Example: with two awards, the first shows on enter, the first click shows the second,
        // and the second click finds the list empty and closes the view.
        if (_awardVos != null && _awardVos.Count > 0) {
            var awardVo = _awardVos[0];
            _awardVos.RemoveAt(0);
            // Type 3 uses the hero head and leaves the icon and tip untouched; all other types
            // show the icon and tip.
            if (awardVo.awardType == 3) {
                _awardHero.UpdateAwardHero(awardVo);
                _article.SetActive(false);
                _awardHero.gameObject.SetActive(true);
            }
            else {
                _article.SetActive(true);
                _awardHero.gameObject.SetActive(false);
                SetAwardSprite(awardVo.icon);
                SetTip(awardVo.name, awardVo.amount);
            }
            PlayOpenEffect();
        }
        else {
            // Closing here leads to OnExitComplete, which is where the close callback runs.
            Game.ViewManager.CloseView<AwardView>(false, null);
        }
    }

    public void SetTip(string awardName, long amount) {
        _tip.text = Game.LOC_TEXT("AWARD_VIEW_TEXT_01", awardName, amount);
    }

    public void SetAwardSprite(string source) {
        // SetNativeSize runs in the load callback so the image takes the size of the newly set
        // sprite.
        UIUtils.SetSprite(_awardImg, source, false, () => {
            _awardImg.SetNativeSize();
        });
    }

    public override void AddListener() {
        base.AddListener();
        UIEventTrigger.Get(_blueBtn).onClick = OnBlueButtonClicked;
    }

    public override void RemoveListener() {
        base.RemoveListener();
        UIEventTrigger.Get(_blueBtn).onClick = null;
    }

    protected void OnBlueButtonClicked(GameObject go) {
        if (_closing) {
            return;
        }
        _closing = true;
        // ShowAward is the completion callback, so the next award appears only after the box has
        // shrunk.
        PlayCloseEffect(ShowAward);
    }

    public override void OnExitComplete() {
        base.OnExitComplete();
        _awardVos = null;
        if (_closedcallback != null) {
            _closedcallback();
        }
        _closedcallback = null;
    }

    public void PlayOpenEffect() {
        _canvasGroup.alpha = 0.1f;
        // The box starts at 0.2 scale and grows to 1 over 0.2 s while alpha rises from 0.1 to 1;
        // the close effect reverses both.
        _box.transform.localScale = Vector3.one * _animationTime;
        _box.transform.DOScale(Vector3.one, _animationTime);
        _canvasGroup.DOFade(1, 0.2f);
    }

    public void PlayCloseEffect(Action callback = null) {
        _canvasGroup.DOFade(0.1f, _animationTime);
        // Only the scale tween carries the callback; the fade runs alongside with the same
        // duration.
        _box.transform.DOScale(Vector3.one * _animationTime, _animationTime).OnComplete(() => {
            if (callback != null) {
                callback();
            }
        });
    }

    public override void OnExit() {
        base.OnExit();

        UIUtils.SetLucidSprite(_awardImg);
    }
}
