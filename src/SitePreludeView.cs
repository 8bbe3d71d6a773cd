/*
 * Shows a site's name and description, taken from the SiteDetailVO passed as data. On each entry
 * it resets the closed flag and starts a 1.5-second timeout that sets the flag. Stop cancels that
 * timeout, and Closed exposes the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class SitePreludeView : BaseView
{
	public const string UI_RES_NAME = @"SitePreludePanel";

	private UIText _siteNumText;
	private UIText _siteNameText;
	private Image _maskImage;
	/// <summary>
	/// OnEnter sets this to false; the timeout or a first Close call sets it to true. Once it is
	/// true, Close returns without asking the ViewManager to close the view.
	/// </summary>
	private bool _closed;
	private int _siteId;
	private long _timeoutId;

	#region method
	public override void Init()
	{
		base.Init();
		dispose = true;
		_siteNameText = uiComponents.texts[0] as UIText;
		_siteNumText = uiComponents.texts[1] as UIText;
	}

	public override void OnEnter()
	{
		base.OnEnter();
        _closed = false;
		SiteDetailVO siteDetailVo = data as SiteDetailVO;
		_siteNameText.text = siteDetailVo.name;
		_siteNumText.text = siteDetailVo.description;
		_timeoutId = Utils.SetTimeout(() => {
			this._closed = true;
		}, 1.5f);
	}

	public override void OnExit()
	{
		base.OnExit();
        _siteNameText.text = string.Empty;
        _siteNumText.text = string.Empty;
	}

	private void Close(GameObject go = null)
	{
		if(_closed) return;
		_closed = !_closed;

		Game.ViewManager.CloseView<SitePreludeView>();
	}

	public override void AddListener()
	{
		base.AddListener();
	}

	public override void RemoveListener()
	{
		base.RemoveListener();
	}

	public override void Stop()
	{
		base.Stop();
		Utils.ClearTimeout(_timeoutId);
	}

	public bool Closed { get { return _closed; } }
	#endregion
}
