/*
 * Dialog view that grows from 0.2 scale and 0.1 alpha to full once entry completes, and shrinks
 * back before the exit callback runs. Close asks the view manager to close it and then reports the
 * given type to closeHandler. The back key closes it unless OpenBackKeyEnv is false.
 */
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

public class Dialog : BaseView
{
	protected CanvasGroup _canvasGroup;
	protected float animationTime = 0.2f;

	public bool IsModal { get; set;}

	public bool OpenBackKeyEnv{ get; set;}

	public Action<string> closeHandler{ get; set; }
	public override void Init()
	{
		base.Init();

		// These defaults overwrite any earlier value, so callers must set them after Init.
		IsModal = true;
		OpenBackKeyEnv = true;
		_canvasGroup = gameObject.GetComponent<CanvasGroup>();
		if(_canvasGroup == null){
			_canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
		viewParams.viewType = ViewType.MODAL_DIALOG_FULL;

	}

	public override void OnEnterComplete ()
	{
		base.OnEnterComplete ();
		PlayOpenEffect ();
	}

	public override void BeginExit (Action callBack)
	{
		PlayCloseEffect (callBack);
	}

	public void PlayOpenEffect ()
	{
		_canvasGroup.alpha = 0.1f;
		transform.localScale = Vector3.one*0.2f;
		transform.DOScale (Vector3.one, animationTime);
		_canvasGroup.DOFade (1f, animationTime);
	}

	public void PlayCloseEffect (Action callback = null)
	{
		_canvasGroup.DOFade (0.1f, animationTime);
		// The exit callback waits on the scale tween; the fade uses the same animationTime, so it
		// ends together with the scale.
		transform.DOScale (Vector3.one*0.2f, animationTime).OnComplete (() => {
			if (callback != null){
				callback();
			}
		}
		);
	}

	public virtual void Close(string type = null)
	{
		Game.ViewManager.CloseView (this);
		if(closeHandler != null)
		{
			// Runs after CloseView has been asked to close the view; type is null when the close
			// came from the back key.
			closeHandler(type);
		}
	}

	public override void OnBackKeyHandler ()
	{

		if(OpenBackKeyEnv){
			Close();
		}
	}


}
