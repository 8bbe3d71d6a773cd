/*
 * Full-screen modal that shows a hero's attributes before and after a gain and animates the rows
 * one after another. OnEnter starts loading a particle effect and calls RefreshData. RefreshData
 * reads a Tuple<FigureVO, HeroAttributeValueChangedVO, bool> from data, fills both halves of every
 * row and starts PlayAttributesAnimation on Game.Mono. Missing or mistyped data closes the view
 * instead. Once the rows finish, the OK button fades in, and with the tuple's flag set the view
 * closes itself 3.3 s later. OnExit stops the sequence and destroys the loaded particles.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using SRF;
using UnityEngine;
using UnityEngine.UI;

public class HeroLevelUpedAttributeInfoView : BaseView {

	public const string UI_RES_NAME = "HeroLevelUpedInfoPanel";

    private UIButton _okBtn;
	private CanvasGroup _okBtnCanvas;

	/// <summary>
	/// 武将头像控件
	/// </summary>
	protected Image _heroImage;

	/// <summary>
	/// 武将提升信息的关闭回调函数
	/// </summary>
	protected System.Action _closedCallback;

	/// <summary>
	/// 等级属性变化组件
	/// </summary>
	protected RoleAttributeChangeItem _lvAttribute;

	protected RoleAttributeChangeItem _hpAttribute;

	protected RoleAttributeChangeItem _atkAttribute;

	protected RoleAttributeChangeItem _defPhyAttribute;

	protected RoleAttributeChangeItem _defMagAttribute;

	protected RoleAttributeChangeItem _speedAttribute;

	protected RoleAttributeChangeItem _spAttribute;

	protected FigureVO _roleVO;
	protected HeroAttributeValueChangedVO _actionVo;

	/// <summary>
	/// Taken from the tuple's third item. When true, the view closes after the sequence without
	/// waiting for the OK button.
	/// </summary>
	private bool _autoClose = false;

	//显示属性变化消耗的时间
	public float _timeSpan = 0.484f;
	//那个属性需要移动的时间
	public float _moveTime = 0.1f;

	/// <summary>
	/// Kept so OnExit can stop the sequence before it fades the button in or closes the view.
	/// </summary>
	private Coroutine _coroutine;

	protected GameObject _effectBox;

	public override void Init()
	{
		base.Init();
        dispose = true;

        // objs 0 to 6 are the level, hp, atk, speed, defPhy, defMag and sp rows, and objs 8 holds
        // the particles. PlayAttributesAnimation plays them in this same order.
        _heroImage = uiComponents.images[0];
        _okBtn = uiComponents.buttons[0] as UIButton;

		this. _effectBox = uiComponents.objs[8];

		_okBtn.buttonText.text = Game.LOC_TEXT ("BTN_01");

		_lvAttribute = uiComponents.objs[0].AddComponent<RoleAttributeChangeItem>();
		this._lvAttribute.Initialize();

        this._hpAttribute = uiComponents.objs[1].AddComponent<RoleAttributeChangeItem>();
        this._hpAttribute.Initialize();
		
        this._atkAttribute = uiComponents.objs[2].AddComponent<RoleAttributeChangeItem>();
        this._atkAttribute.Initialize();
		
        this._speedAttribute = uiComponents.objs[3].AddComponent<RoleAttributeChangeItem>();
        this._speedAttribute.Initialize();
		
        this._defPhyAttribute = uiComponents.objs[4].AddComponent<RoleAttributeChangeItem>();
        this._defPhyAttribute.Initialize();
	
        this._defMagAttribute = uiComponents.objs[5].AddComponent<RoleAttributeChangeItem>();
        this._defMagAttribute.Initialize();
		
        this._spAttribute = uiComponents.objs[6].AddComponent<RoleAttributeChangeItem>();
        this._spAttribute.Initialize();

		_okBtnCanvas = _okBtn.GetComponent<CanvasGroup>();

		this.viewParams.viewType = ViewType.MODAL_WINDOW_FULL; 
    }

	public override void OnEnter()
	{
		base.OnEnter();

		// Runs before RefreshData. The effect arrives asynchronously and is parented whenever it
		// has loaded.
		ShowEffect();

		RefreshData();
	}

	/// <summary>
	/// 可以在此处重新加载界面数据
	/// </summary>
	public virtual void RefreshData()
	{
		//每次进入界面都会刷新界面数据，所以在此处开始重新初始化按钮状态
		SetOKButtonAlpha(0,0);

		// Anything that is not this exact tuple type casts to null and closes the view.
		var param = this.data as Tuple<FigureVO, HeroAttributeValueChangedVO,bool>;
		if (param != null)
		{
			_roleVO = param.First;
			_actionVo = param.Second;
			_autoClose = param.Third;
			
			this.Refresh(_roleVO, _actionVo);
			//开始计算属性变化的动画
			_coroutine = Game.Mono.StartCoroutine(this.PlayAttributesAnimation());
		}
		else
		{
			this.Close();
		}
	}

	protected virtual void ShowEffect()
	{
		PrefabUtils.GetGameObjectAsync("HeroLevelUpedInfoPanel_Particle", (effect) => {
			UIUtils.SetTransforLayer(effect, "FrontUI");
			// Passing false keeps the effect's local layout under the box. OnExit later destroys
			// everything under the box.
			effect.transform.SetParent(this._effectBox.transform, false);
		});
	}

	/// <summary>
	/// 添加事件监听
	/// </summary>
	public override void AddListener ()
	{
		base.AddListener ();
		// Close takes an optional GameObject, so it fits the onClick signature directly.
		UIEventTrigger.Get (_okBtn).onClick = this.Close;
	}

	/// <summary>
	/// 移除事件监听
	/// </summary>
	public override void RemoveListener ()
	{
		base.RemoveListener ();
		UIEventTrigger.Get (_okBtn).onClick = null;
	}


	private void Refresh(FigureVO roleVo, HeroAttributeValueChangedVO actionVo)
	{
		//刷新武将头像
		this.UpdatePortrait (roleVo.tachie);
		//初始化属性动画时间
		this.InitAttributeAnimations ();
		//更新属性变化前的值
		this.UpdateRoleAttributeValues (roleVo, actionVo);
		//设置属性变化后的值
		this.UpdateAfterAttributeValues (roleVo, actionVo);
	}

	private void UpdatePortrait(string source)
	{
		// The image stays hidden until the new sprite has loaded, and is then resized to it.
		this._heroImage.gameObject.SetActive (false);

		UIUtils.SetSprite(this._heroImage, source,true,()=>{
			_heroImage.gameObject.SetActive (true);
			_heroImage.SetNativeSize ();
		});
	}


	/// <summary>
	/// 设置属性变化前的值
	/// </summary>
	/// <param name="roleVo">角色属性，文物位单位</param>
	/// <param name="changeVo">属性变化后的值</param>
	protected virtual void UpdateRoleAttributeValues(FigureVO roleVo, HeroAttributeValueChangedVO changeVo)
	{
		this._lvAttribute.UpdateValue(roleVo.level);
		this._hpAttribute.UpdateValue (roleVo.hp.value);
        this._atkAttribute.UpdateValue (roleVo.dmg.value);
        this._defMagAttribute.UpdateValue (roleVo.defMag.value);
        this._defPhyAttribute.UpdateValue (roleVo.defPhy.value);
        this._speedAttribute.UpdateValue (roleVo.speed.value);
        this._spAttribute.UpdateValue(roleVo.sp.value);
	}


    /// <summary>
	/// 设置属性变化后的值
	/// </summary>
	/// <param name="roleVo">属性，文物为单位</param>
	/// <param name="changeVo">属性变化后的值</param>
	protected virtual void UpdateAfterAttributeValues(FigureVO roleVo, HeroAttributeValueChangedVO changeVo)
	{
		// The level's after value is taken from changeVo as it stands. Every other row adds the
		// change to the current value.
		_lvAttribute.ShowAfterValue(changeVo.level);
        _hpAttribute.ShowAfterValue(roleVo.hp.value + changeVo.hp);
        _atkAttribute.ShowAfterValue(roleVo.dmg.value + changeVo.dmg);
        _defMagAttribute.ShowAfterValue(roleVo.defMag.value + changeVo.defMag);
        _defPhyAttribute.ShowAfterValue(roleVo.defPhy.value + changeVo.defPhy);
        _speedAttribute.ShowAfterValue(roleVo.speed.value + changeVo.speed);
        _spAttribute.ShowAfterValue(roleVo.sp.value + changeVo.sp);

	}

	/// <summary>
	/// 初始化一个属性变换动画
	/// </summary>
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

	/// <summary>
	/// 开始执行动画更改数据
	/// </summary>
	/// <returns></returns>
	private IEnumerator PlayAttributesAnimation()
	{
        // With the defaults the first row starts after 0.584 s and each later row 0.484 s apart.
        // The last row is followed by 0.684 s, so the OK button appears about 4.17 s after
        // entering.
        yield return new WaitForSeconds(_timeSpan + _moveTime);

        this._lvAttribute.PlayAttributeAnimation();
        yield return new WaitForSeconds(_timeSpan);

		this._hpAttribute.PlayAttributeAnimation();
		yield return new WaitForSeconds(_timeSpan);

        this._atkAttribute.PlayAttributeAnimation();
        yield return new WaitForSeconds(_timeSpan);

        this._speedAttribute.PlayAttributeAnimation();
        yield return new WaitForSeconds(_timeSpan);

        this._defPhyAttribute.PlayAttributeAnimation();
        yield return new WaitForSeconds(_timeSpan);

        this._defMagAttribute.PlayAttributeAnimation();
        yield return new WaitForSeconds(_timeSpan);

        this._spAttribute.PlayAttributeAnimation();
        yield return new WaitForSeconds(_timeSpan + 0.2f);

		//调整到所属属性的动画结束时间后弹出按大
		this.ShowOKButton();
        Game.SoundManager.SetBGMVolume(0.35f);
		
		if (this._autoClose)
		{
			yield return new WaitForSeconds(3.3f);
			
			this.Close();
		}
	}

	/// <summary>
	/// DOTween fade of the CanvasGroup's alpha. A time of 0 hides the button at once.
	/// </summary>
	protected void SetOKButtonAlpha(float alpha,float time){
		
		this._okBtnCanvas.DOFade (alpha, time);
	}

	/// <summary>
	/// 此方法主要是为了继承的子类预留制定回调渠道
	/// </summary>
	protected virtual void ShowOKButton()
	{
		this.SetOKButtonAlpha (1,0.3f);
    }

	/// <summary>
	/// 关闭窗口事件
	/// </summary>
	/// <param name="go">Go.</param>
	protected virtual void Close(GameObject go = null)
	{
		// Closes through the view manager, then runs the callback if one is set.
		Game.ViewManager.CloseView<HeroLevelUpedAttributeInfoView>();
		
		if (_closedCallback != null)
		{
			this._closedCallback();
		}
	}

    public override void OnExit()
    {
        base.OnExit();
        Game.SoundManager.SetBGMVolume(0.35f);
        // Stops the sequence so that no button fade or auto-close runs after the view has exited.
        if (_coroutine != null)
        {
            Game.Mono.StopCoroutine(_coroutine);
            _coroutine = null;

           
        }
        GameObject tmp = this._effectBox;
        tmp.transform.DestroyChildren();
    }

    public override void Stop()
    {
        base.Stop();
        UIUtils.SetLucidSprite(_heroImage);
    }
}
