/*
 * Shows a full-screen modal panel that compares a hero's attributes before and after a level-up.
 * OnEnter starts an asynchronous particle effect, then RefreshData unpacks the view's data into
 * the hero, the change values and an auto-close flag. It fills seven attribute rows with the
 * current and resulting values, hides the row layout, and starts a coroutine on the shared
 * Game.Mono runner that reveals the rows one after another. Because that coroutine does not run on
 * the view itself, OnExit has to stop it and destroy the spawned effect. The panel closes from the
 * OK button or, when the flag is set, on its own once the sequence ends.
 */
using System;
using System.Collections;
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

public class HeroNewLevelUpedAttributeInfoView : BaseView
{
	public const string UI_RES_NAME = "HeroNewLevelUpedInfoPanel";

	private UIButton _okBtn;
	private CanvasGroup _okBtnCanvas;

    protected Image _heroImage;
	protected Action _closedCallback;

	protected RoleAttributeChangeItem2 _lvAttribute;
	protected RoleAttributeChangeItem2 _hpAttribute;
	protected RoleAttributeChangeItem2 _atkAttribute;
    protected RoleAttributeChangeItem2 _defPhyAttribute;
    protected RoleAttributeChangeItem2 _defMagAttribute;
    protected RoleAttributeChangeItem2 _speedAttribute;
    protected RoleAttributeChangeItem2 _spAttribute;

	protected FigureVO _roleVO;
	protected HeroAttributeValueChangedVO _actionVo;
	private bool _autoClose;
	private Coroutine _coroutine;

	protected GameObject _effectBox;
	protected GameObject _attributeLayout;

	/// <summary>
	/// Delay between successive attribute rows. Public, so it can be tuned in the Unity inspector.
	/// With the defaults, the first row waits _timeSpan + _moveTime = 0.55 seconds.
	/// </summary>
	public float _timeSpan = 0.25f;
    public float _moveTime = 0.3f;

	public override void Init()
	{
		base.Init();
		dispose = true;
		
		// Init depends on the prefab's component order. objs 0 to 6 are the rows for level, hp,
		// atk, speed, defPhy, defMag and sp, objs 8 hosts the effect, and objs 9 is the row
		// layout.
		_heroImage = uiComponents.images[0];
		_okBtn = uiComponents.buttons[0] as UIButton;
		_effectBox = uiComponents.objs[8];

		_okBtn.buttonText.text = Game.LOC_TEXT("BTN_01");

		// Each row component is added at runtime, and Initialize must run before any UpdateValue
		// or ShowAfterValue call reaches it.
		_lvAttribute = uiComponents.objs[0].AddComponent<RoleAttributeChangeItem2>();
		_lvAttribute.Initialize();
		_hpAttribute = uiComponents.objs[1].AddComponent<RoleAttributeChangeItem2>();
		_hpAttribute.Initialize();
		_atkAttribute = uiComponents.objs[2].AddComponent<RoleAttributeChangeItem2>();
		_atkAttribute.Initialize();
       	_speedAttribute = uiComponents.objs[3].AddComponent<RoleAttributeChangeItem2>();
       	_speedAttribute.Initialize();
       	_defPhyAttribute = uiComponents.objs[4].AddComponent<RoleAttributeChangeItem2>();
       	_defPhyAttribute.Initialize();
       	_defMagAttribute = uiComponents.objs[5].AddComponent<RoleAttributeChangeItem2>();
       	_defMagAttribute.Initialize();
       	_spAttribute = uiComponents.objs[6].AddComponent<RoleAttributeChangeItem2>();
       	_spAttribute.Initialize();

		_okBtnCanvas = _okBtn.GetComponent<CanvasGroup>();
		_attributeLayout = uiComponents.objs[9];
		viewParams.viewType = ViewType.MODAL_WINDOW_FULL;
	}

	public override void OnEnter()
	{
		base.OnEnter();
		ShowEffect();
		RefreshData();
	}

	public virtual void RefreshData()
	{
		// The data must be a Tuple of FigureVO, HeroAttributeValueChangedVO and bool. Anything
		// else, including null, fails the cast and closes the view at once.
		var tuple = data as Tuple<FigureVO, HeroAttributeValueChangedVO, bool>;
		if (tuple != null)
		{
			_roleVO = tuple.First;
			_actionVo = tuple.Second;
			_autoClose = tuple.Third;
			Refresh(_roleVO, _actionVo);
			// The layout stays hidden until the coroutine's first wait has passed, so no row shows
			// before its animation starts.
			_attributeLayout.SetActive(false);
			// The handle is kept so OnExit can stop the coroutine, which Game.Mono would otherwise
			// keep running after this view closes.
			_coroutine = Game.Mono.StartCoroutine(PlayAttributesAnimation());
		}
		else
		{
			Close();
		}
	}

	protected virtual void ShowEffect()
	{
		// The effect loads asynchronously and is parented with worldPositionStays false, so it
		// keeps its local placement under _effectBox; OnExit destroys it with the box's other
		// children.
		PrefabUtils.GetGameObjectAsync("HeroLevelUpedInfoPanel_Particle", (effect) => {
			UIUtils.SetTransforLayer(effect, "FrontUI", true);
			effect.transform.SetParent(_effectBox.transform, false);
		});
	}

	public override void AddListener() 
	{
		base.AddListener();
		// The handler is assigned rather than added, so repeated AddListener calls do not stack;
		// RemoveListener clears it again.
		UIEventTrigger.Get(_okBtn).onClick = Close;
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
		UIEventTrigger.Get(_okBtn).onClick = null;
	}

	private void Refresh(FigureVO roleVo, HeroAttributeValueChangedVO actionVo)
	{
		UpdatePortrait(roleVo.tachie);
        InitAttributeAnimations();
		UpdateRoleAttributeValues(roleVo, actionVo);
		UpdateAfterAttributeValues(roleVo, actionVo);
	}

	private void UpdatePortrait(string source)
	{
		// The portrait stays hidden until the new sprite has loaded, and is then resized to the
		// sprite's native size.
		_heroImage.gameObject.SetActive(false);
		UIUtils.SetSprite(_heroImage, source, true, () => {
			_heroImage.gameObject.SetActive(true);
			_heroImage.SetNativeSize();
		});
	}

	protected virtual void UpdateRoleAttributeValues(FigureVO roleVo, HeroAttributeValueChangedVO changeVo)
	{
		_lvAttribute.UpdateValue(roleVo.level);
		_hpAttribute.UpdateValue(roleVo.hp.value);
		_atkAttribute.UpdateValue(roleVo.dmg.value);
        _defMagAttribute.UpdateValue(roleVo.defMag.value);
        _defPhyAttribute.UpdateValue(roleVo.defPhy.value);
        _speedAttribute.UpdateValue(roleVo.speed.value);
		_spAttribute.UpdateValue(roleVo.sp.value);
	}

	protected virtual void UpdateAfterAttributeValues(FigureVO roleVo, HeroAttributeValueChangedVO changeVo)
	{
		// Level receives the new level directly and derives the gain, while the other rows receive
		// a delta and add it to the current value. For example, level 10 to 12 shows 12 with +2,
		// and hp 500 with a change of 40 shows 540 with +40.
		_lvAttribute.ShowAfterValue(changeVo.level, changeVo.level - roleVo.level);
		_hpAttribute.ShowAfterValue(roleVo.hp.value + changeVo.hp, changeVo.hp);
		_atkAttribute.ShowAfterValue(roleVo.dmg.value + changeVo.dmg, changeVo.dmg);
        _defMagAttribute.ShowAfterValue(roleVo.defMag.value + changeVo.defMag, changeVo.defMag);
        _defPhyAttribute.ShowAfterValue(roleVo.defPhy.value + changeVo.defPhy, changeVo.defPhy);
        _speedAttribute.ShowAfterValue(roleVo.speed.value + changeVo.speed, changeVo.speed);
        _spAttribute.ShowAfterValue(roleVo.sp.value + changeVo.sp, changeVo.sp);
     }

    private void InitAttributeAnimations()
    {
        _lvAttribute.InitAnimator();
       	_hpAttribute.InitAnimator();
       	_atkAttribute.InitAnimator();
       	_defMagAttribute.InitAnimator();
       	_defPhyAttribute.InitAnimator();
       	_speedAttribute.InitAnimator();
       	_spAttribute.InitAnimator();
	}

	IEnumerator PlayAttributesAnimation()
	{
		yield return new WaitForSeconds(_timeSpan + _moveTime);
		_attributeLayout.SetActive(true);

		// A row only adds a wait when its value changed, so unchanged rows appear together with
		// the next one. If only hp changes, the rows from atk onward follow right after hp's
		// single 0.25-second pause.
		_lvAttribute.PlayAttributeAnimation();
		if (_lvAttribute.valueChanged) {
			yield return new WaitForSeconds(_timeSpan);
		}


		_hpAttribute.PlayAttributeAnimation();
		if (_hpAttribute.valueChanged) {
			yield return new WaitForSeconds(_timeSpan);
		}

		_atkAttribute.PlayAttributeAnimation();
		if (_atkAttribute.valueChanged) {
			yield return new WaitForSeconds(_timeSpan);
		}

		_speedAttribute.PlayAttributeAnimation();
		if (_speedAttribute.valueChanged) {
			yield return new WaitForSeconds(_timeSpan);
		}

		_defPhyAttribute.PlayAttributeAnimation();
		if (_defPhyAttribute.valueChanged) {
			yield return new WaitForSeconds(_timeSpan);
		}

		_defMagAttribute.PlayAttributeAnimation();
		if (_defMagAttribute.valueChanged) {
			yield return new WaitForSeconds(_timeSpan);
		}

		_spAttribute.PlayAttributeAnimation();
		// The sp row is always followed by a wait of _timeSpan + 0.2, which is 0.45 seconds with
		// the defaults, whether or not sp changed.
		yield return new WaitForSeconds(_timeSpan + 0.2f);

		Game.SoundManager.SetBGMVolume(0.35f, null);

        // With auto-close, the panel stays up for 3.3 more seconds after the last row and then
        // closes itself.
        if (_autoClose)
        {
            yield return new WaitForSeconds(3.3f);
            Close();	
        }
	}

	protected virtual void Close(GameObject go = null)
	{
		// The view is closed by type through the view manager before the optional callback runs.
		// The unused GameObject parameter lets this method serve directly as the click handler.
		Game.ViewManager.CloseView<HeroNewLevelUpedAttributeInfoView>();
		if (_closedCallback != null)
		{
			_closedCallback();
		}
	}

	public override void OnExit()
	{
		base.OnExit();
		Game.SoundManager.SetBGMVolume(0.35f, null);

		// Stopping the coroutine here keeps a closed view from later reshowing its layout or
		// calling Close a second time.
		if (_coroutine != null)
		{
			Game.Mono.StopCoroutine(_coroutine);
		}
		_coroutine = null;
		// Removing the effect instances keeps particles from piling up when the panel is entered
		// again.
		_effectBox.transform.DestroyChildren();
    }

    public override void Stop()
    {
        base.Stop();
        UIUtils.SetLucidSprite(_heroImage);
    }
}
