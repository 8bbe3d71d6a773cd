//弹窗(有两个按钮 ，可配置为确认,确认取消，提示关闭)
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-button popup built on SmallWindowView. OnEnter hides the title, the content and both
/// buttons, and each Set call shows only the part it fills, so the alert is configured after it is
/// entered, by chaining the setters that return this.
/// </summary>
public class AlertView : SmallWindowView
{
    public const string UI_RES_NAME = "AlertPanel";
    protected UIText _title;
    protected UIText _content;
    protected UIText _redLabel;
    protected UIText _blueLabel;

    protected Action _blueBtnCallback;
    protected Action _redBtnCallback;
    protected Action _backBtnCallback;

    protected GameObject _contentLayout;
    protected GameObject _btnLayout;

    public AlertView()
    {

    }

    override public void Init()
    {
        base.Init();
        InitCompnent();
    }

    /// <summary>
    /// When a back handler is set, it runs in place of the base behaviour and all callbacks stay in
    /// place. Otherwise the base handler runs and all three callbacks are dropped.
    /// </summary>
    public override void OnBackKeyHandler()
    {
        if (_backBtnCallback != null)
        {
            _backBtnCallback();
        }
        else
        {
            base.OnBackKeyHandler();
            CleanCallBack();
        }
    }

    /// <summary>
    /// Clears all three handlers so actions from one showing are not reused when the view is set up
    /// again.
    /// </summary>
    void CleanCallBack()
    {
        _blueBtnCallback = null;
        _redBtnCallback = null;
        _backBtnCallback = null;
    }

    /// <summary>
    /// Reads fixed slots from uiComponents: texts 0 to 3 are the title, content, red label and blue
    /// label, buttons 0 and 1 are red and blue, and objs 0 and 1 are the content and button
    /// layouts. The prefab must keep this order.
    /// </summary>
    protected override void InitCompnent()
    {
        _title = uiComponents.texts[0] as UIText;
        _content = uiComponents.texts[1] as UIText;
        _redBtn = uiComponents.buttons[0];
        _blueBtn = uiComponents.buttons[1];

        _redLabel = uiComponents.texts[2] as UIText;
        // Only the red button gets the cancel click sound here.
        Game.SoundManager.Binder.BindGameObjectClickSound(_redBtn.gameObject, "audio_button_cancel");
        _blueLabel = uiComponents.texts[3] as UIText;
        _contentLayout = uiComponents.objs[0];
        _btnLayout = uiComponents.objs[1];
    }

    override public void OnEnter()
    {
        base.OnEnter();
        HideAll();
    }

    private void HideAll()
    {
        _title.gameObject.SetActive(false);
        _content.gameObject.SetActive(false);
        _blueBtn.gameObject.SetActive(false);
        _redBtn.gameObject.SetActive(false);
    }

    override protected void OnRedButtonClicked(GameObject go)
    {
        // The handler is copied to a local before CleanCallBack clears the fields, so it can still
        // be invoked after the clear. With no red handler set, the view just closes.
        Game.ViewManager.CloseView(this, true, () =>
        {
            Action callback = _redBtnCallback;
            CleanCallBack();
            if (callback == null)
            {
                return;
            }
            else
            {
                callback();
            }
	    });
    }

    override protected void OnBlueButtonClicked(GameObject go)
    {
        // Same flow as the red button, using the blue handler.
        Game.ViewManager.CloseView(this, true, () =>
        {
            Action callback = _blueBtnCallback;
            CleanCallBack();
            if (callback == null)
            {
                return;
            }
            else
            {
                callback();
            }
        });
    }

    public AlertView SetTile(string value)
    {
        // A null or empty value leaves the title hidden, as OnEnter set it, and leaves the layout
        // untouched.
        if (!string.IsNullOrEmpty(value))
        {
            _contentLayout.gameObject.SetActive(false);
            _title.text = value;
            _title.gameObject.SetActive(true);
            _contentLayout.gameObject.SetActive(true);
        }
        return this;
    }

    public AlertView SetContent(string value)
    {
        if (!string.IsNullOrEmpty(value))
        {
            _contentLayout.gameObject.SetActive(false);
            _content.text = value;
            _content.gameObject.SetActive(true);
            _contentLayout.gameObject.SetActive(true);
        }
        return this;
    }

    /// <summary>
    /// Unlike the title and content setters, this always shows the blue button, even for an empty
    /// label.
    /// </summary>
    public AlertView SetBlueLabel(string value)
    {
        _btnLayout.gameObject.SetActive(false);
        _blueLabel.text = value;
        _blueBtn.gameObject.SetActive(true);
        _btnLayout.gameObject.SetActive(true);
        return this;
    }

    public AlertView SetRedLabel(string value)
    {
        _btnLayout.gameObject.SetActive(false);
        _redLabel.text = value;
        _redBtn.gameObject.SetActive(true);
        _btnLayout.gameObject.SetActive(true);
        return this;
    }

    /// <summary>
    /// The style setters return void, so they end a chain of setters.
    /// </summary>
    public void setTileStyle(string value)
    {
	   _title.StyleName = value;
    }

    public void setContentStyle(string value)
    {
        _content.StyleName = value;
    }

    public void setRedLabelStyle(string value)
    {
        _redLabel.StyleName = value;
    }

    public void setBlueLabelStyle(string value)
    {
        _blueLabel.StyleName = value;
    }

    public AlertView SetRedBtnHandler(Action redBtnCallback)
    {
        _redBtnCallback = redBtnCallback;
        return this;
    }

    public AlertView SetBlueBtnHandler(Action blueBtnCallback)
    {
        _blueBtnCallback = blueBtnCallback;
        return this;
    }

    public AlertView SetOnBackKeyHandler(Action callback)
    {
        _backBtnCallback = callback;
        return this;
    }

    /// <summary>
    /// Copies whichever red handler is set at call time. SetRedBtnHandler must therefore come
    /// before this call, and a later change to the red handler is not picked up.
    /// </summary>
    public AlertView SetOnBackKeyHandler(bool bRedCallback)
    {
        _backBtnCallback = _redBtnCallback;
        return this;
    }
}
