/*
 * A reference-counted loading overlay. Show increments a static count and opens the view only on
 * the first call. Remove decrements the count one frame later and closes the view when it reaches
 * zero. While open, the view moves itself to the end of the front container's children whenever
 * another view is added there.
 */
using System;
using System.IO;
using MelneMex;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class HUDView : BaseView
{
	public const string UI_RES_NAME = "HUDPanel";

	private Image _content;
	private Image _bgImage;
	private Text _loadingText;
	private static int _count = 0;

	public HUDView() : base()
	{
	}

	public override void Init()
	{
		base.Init();

		_content	= uiComponents.images[0];
		_loadingText = uiComponents.texts[0];
		_bgImage    = uiComponents.images[1];
	}

	public override void OnEnter()
	{
		base.OnEnter();

		Tuple<string,bool> tuple = data as Tuple<string,bool>;
		string message = tuple == null ? null : tuple.First;
		// Data is expected as a Tuple of message and immediate; anything else falls back to the
		// default loading text and the 0.6-second delay.
		bool immediate = tuple != null && tuple.Second;

		_content.gameObject.SetActive(false);
		_bgImage.gameObject.SetActive(false);
		// The content and background stay hidden until this delay elapses; with immediate set, the
		// delay is zero.
		Utils.SetTimeout(() =>
		{
			_loadingText.text = !string.IsNullOrEmpty(message) ? message : Game.LOC_TEXT("COMMON_LOADING");
			_content.gameObject.SetActive(true);
			_bgImage.gameObject.SetActive(true);
		}, immediate ? 0f : 0.6f);

		Game.ViewManager.FrontContainer.AddEventListener("ADDED", OnViewAdded);
	}

	public override void OnExit()
	{
		Game.ViewManager.FrontContainer.RemoveEventListener("ADDED", OnViewAdded);
	}

	private void OnViewAdded(CEvent evt)
	{
		var container = Game.ViewManager.FrontContainer;
		container.SetChildIndex(this, container.numChildren);
	}

	public static void Show(string message = null, bool immediate = false)
	{
		++_count;
		if (_count == 1)
		{
			Game.ViewManager.ShowView<HUDView>(Tuple.Create(message, immediate), false, false);
		}

	}

	public static void Remove()
	{
		Utils.CallAtNextFrame(() =>
		{
			// Clamped at zero, so extra Remove calls cannot push the count negative. Example:
			// Show, Show, Remove leaves 1 and the view open; a second Remove closes it.
			_count = Math.Max(_count - 1, 0);
			if (_count == 0)
			{
				Game.ViewManager.CloseView<HUDView>();
			}
		});
	}

	public static void ClearCount()
	{
		// Resets the count without closing the view.
		_count = 0;
	}
}
