/*
 * Shows an announcement dialog whose title and content come from an Announce passed as data on
 * each enter, with one button that closes it. When the announce is locked the button does nothing,
 * so the dialog stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnnounceView : Dialog
{
    public const string UI_RES_NAME = "AnnouncePanel";

    private Text _tileText;
    private Text _contentText;
    private Text _btnText;
    private Button _button;

    /// <summary>
    /// Treated as locked until OnEnter reads the announce's own flag.
    /// </summary>
    private bool _locked = true;

    public override void Init()
    {
        base.Init();
        InitCompnents();
        InitStaticalLabels();
    }

    private void InitCompnents()
    {
        _tileText = uiComponents.texts [0];
        _contentText = uiComponents.texts [1];
        _btnText = uiComponents.texts [2];
        _button = uiComponents.buttons[0];
    }

    private void InitStaticalLabels()
    {
        _btnText.text = Game.LOC_TEXT ("BTN_01");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _locked = true;
        // data must be an Announce; a different type makes this cast throw.
        var announce = (Announce)data;
        _locked = announce.locked;
        UpdateTileText (announce.title);
        UpdateContentText (announce.content);
    }

    private void UpdateTileText (string tile)
    {
        _tileText.text = tile;
    }

    private void UpdateContentText (string content)
    {
        _contentText.text = content;
    }

    private void OnCloseBtnClick (GameObject go)
    {
        if (_locked)
        {
            return;
        }
        
        // Closes through the view manager by view type rather than through Close.
        Game.ViewManager.CloseView<AnnounceView> ();
    }

    public override void AddListener ()
    {
        base.AddListener ();
        UIEventTrigger.Get (_button).onClick = OnCloseBtnClick;
    }

    public override void RemoveListener ()
    {
        base.RemoveListener ();
        UIEventTrigger.Get (_button).onClick = null;
    }

    public override void OnExit ()
    {
        base.OnExit ();
    }
}
