/*
 * Abstract base for screens built on Container. Init caches every child camera, including inactive
 * ones, and makes an empty effect table, so it must run before Show or Hide. OnEnter adds
 * listeners and broadcasts VIEW_ENTER. OnExit removes them and broadcasts VIEW_EXIT. Show, Hide,
 * Fade and SetCanvasGroupAlpha all act on one CanvasGroup that is fetched or added on first use.
 * Unload empties the arrays of the cached UIComponents and destroys that component.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UTween;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
public abstract class BaseView : Container
{
	public const string VIEW_ENTER = "VIEW_ENTER";
	public const string VIEW_EXIT = "VIEW_EXIT";

	public bool isExiting{ get; set;}
	public bool dispose = false;

	private Camera[] cameras;

	private UIComponents _uiComponents;
	protected UIComponents uiComponents
	{
		get 
		{
			if(_uiComponents == null)
			{
				_uiComponents = GetComponent<UIComponents>();
			}
			return _uiComponents;
		}
	}

	public object data {get;set;}	//传入该View的任意数据

	protected Dictionary<string, KeyValuePair<string, Transform>> effectDic;

	private CanvasGroup canvasGroup;
	/// <summary>
	/// Starts as MODAL_WINDOW_UNKNOW; subclasses overwrite viewType in their Init, and
	/// OnBackKeyHandler branches on it.
	/// </summary>
	public ViewParams viewParams = new ViewParams(ViewType.MODAL_WINDOW_UNKNOW);

	public int currentSortingOrder { get; set; }

	public override void Init()
	{
		base.Init();


		effectDic = new Dictionary<string, KeyValuePair<string, Transform>>();
		// Only cameras present at Init are toggled by Show and Hide; cameras added later are left
		// alone.
		cameras = GetComponentsInChildren<Camera> (true);
	}

	public virtual void AddListener()
	{

	}

	public virtual void RemoveListener()
	{

	}

	public virtual void Show()
	{
		CanvasGroup cg = GetCanvasGroup ();
		cg.alpha = 1;
		cg.blocksRaycasts = true;
		for (int i = 0; i < cameras.Length; i++) {
			cameras [i].enabled = true;
		}
	}

	/// <summary>
	/// The CanvasGroup is added lazily, so a view that is never shown, hidden or faded carries none;
	/// one already on the object is reused.
	/// </summary>
	private CanvasGroup GetCanvasGroup()
	{
		if (canvasGroup == null) {
			canvasGroup = gameObject.GetComponent<CanvasGroup> ();
		}
		if (canvasGroup == null) {
			canvasGroup = gameObject.AddComponent<CanvasGroup> ();
		}
		return canvasGroup;
	}

	public virtual void Hide()
	{
		CanvasGroup cg = GetCanvasGroup ();
		cg.alpha = 0;
		cg.blocksRaycasts = false;
		for (int i = 0; i < cameras.Length; i++) {
			cameras [i].enabled = false;
		}

	}

	public override void OnEnter()
	{
		base.OnEnter();
		Log.Debug(this, "OnEnter");

		AddListener();
		NotificationCenter.GetInstance().Notify(VIEW_ENTER, this);

		OnEnterComplete();
	}

	/// <summary>
	/// Calls back at once with no exit animation; Dialog overrides this to play its close effect
	/// first.
	/// </summary>
	public override void BeginExit (Action callBack)
	{
		callBack();
	}

	public override void OnExit()
	{
		base.OnExit();
		Log.Debug(this, "OnExit");

		// Stays true until OnExitComplete resets it, so an override of OnExitComplete that skips
		// the base call leaves it true.
		isExiting = true;
		RemoveListener();
		NotificationCenter.GetInstance().Notify(VIEW_EXIT, this);

		OnExitComplete();
	}


	public virtual void OnEnterComplete()
	{
	}


	public virtual void OnExitComplete()
	{
		isExiting = false;
	}

	public virtual void OnBackKeyHandler()
	{
		// Only full modal windows pop the view stack on back; every other view type just logs.
		if(viewParams.viewType == ViewType.MODAL_WINDOW_FULL)
		{
			Game.ViewManager.Pop();
		}
		else{
			Log.Warn("Unhandled back key:", this);
		}
	}

	protected Transform GetUIEffect(string key)
	{
		// Returns null before Init has built the table and for keys that were never added.
		if(effectDic != null && effectDic.ContainsKey(key))
		{
			return effectDic[key].Value;
		}
		return null;
	}
		

	public virtual void SetSortingOrder(int sortingOrder)
	{
		this.currentSortingOrder = sortingOrder;
	}

	public override void Stop()
	{
		base.Stop();
	}

	public override void Unload()
	{
		base.Unload();

		// _uiComponents is filled only through the uiComponents getter, so a view that never read
		// it skips this cleanup.
		if(_uiComponents == null)
		{
			return;
		}
		Array.Clear(_uiComponents.buttons, 0, _uiComponents.buttons.Length);
		Array.Clear(_uiComponents.texts, 0, _uiComponents.texts.Length);
		Array.Clear(_uiComponents.images, 0, _uiComponents.images.Length);
		Array.Clear(_uiComponents.toggles, 0, _uiComponents.toggles.Length);
		Array.Clear(_uiComponents.sliders, 0, _uiComponents.sliders.Length);
		Array.Clear(_uiComponents.inputs, 0, _uiComponents.inputs.Length);
		Array.Clear(_uiComponents.scrollRects, 0, _uiComponents.scrollRects.Length);
		Array.Clear (_uiComponents.objs,0,_uiComponents.objs.Length);
		UnityEngine.Object.DestroyImmediate(_uiComponents, true);
		_uiComponents = null;
	}

	protected virtual void Fade(float endValue, float duration = 0.5f, Action callback = null)
	{
		CanvasGroup cg = GetCanvasGroup ();
		// Fade always restarts from alpha 0 and kills any running tween on the group first. For
		// example, Fade(1) on a visible view drops to 0 and rises over 0.5 s. Raycasts are
		// switched on at the end whatever endValue is.
		cg.alpha = 0; 
		cg.DOKill();

		cg.DOFade(endValue, duration).OnComplete(
			() => {
				if(callback != null){
					callback();
				}
				cg.blocksRaycasts = true;
			}
		);
	}

	protected virtual void SetCanvasGroupAlpha(float alpha = 0)
	{
		CanvasGroup cg = GetCanvasGroup ();
		// Raycasts stay off until a later Show or a completed Fade turns them back on.
		cg.blocksRaycasts = false;
		cg.alpha = alpha; 
	}

}
