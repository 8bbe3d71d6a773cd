/*
 * Drives a tile marker built from two images: a tip image whose sprite is chosen by a state code
 * and may flash, and a white image that pulses while swinging. UpdateBackground maps each code to
 * Show or Hide plus Swing or UnSwing. It skips the work when the code is unchanged. InitComponent
 * must run first, since the other methods use the cached images.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PositionTile : CustomComponent {
    private Image _tipImage;
    private Image _whiteImage;
    /// <summary>
    /// Last applied state code; it starts at 0, so UpdateBackground(0) returns at once, and Hide
    /// resets it to -1.
    /// </summary>
    private int _state;

    protected override void InitComponent () {
        base.InitComponent ();
        _tipImage = uiComponents.images [0];
        _whiteImage = uiComponents.images [1];
    }

    public void UpdateBackground (int state) {
        if (_state == state)
            return;
        // Stored before the switch, so an unrecognised code such as 7 is still recorded and a
        // repeat call with 7 is skipped.
        _state = state;
        switch (state) {
            case 1:
                Show ("Player", true);
                UnSwing ();
                break;
            case 6:
                Show ("Player_Special", true);
                UnSwing ();
                break;
            case 5:
                Show ("Player", false);
                Swing ();
                break;
            case 2:
                Show ("Support", false);
                Swing ();
                break;
            case 3:
                Show ("Attack", false);
                Swing ();
                break;
            case -1:
                Hide ();
                UnSwing ();
                break;
            case 4:
                Show ("Support", true);
                UnSwing ();
                break;
            default:
                Log.Debug (string.Empty);
                break;
        }
    }

    public void Hide () {
        _state = -1;
        _tipImage.DOKill ();
        _tipImage.gameObject.SetActive (false);
    }

    public void Show (string source, bool flash = false) {
        UIUtils.SetOnceSprite (_tipImage, source);
        _tipImage.gameObject.SetActive (true);
        // Stops any running fade on the tip before alpha is forced back to 1, so an earlier flash
        // cannot keep dimming the new sprite.
        _tipImage.DOKill ();
        Color c = _tipImage.color;
        c.a = 1f;
        _tipImage.color = c;
        // With flash, alpha goes from 1 to 0 over 1.2 s and back, looping until DOKill runs in
        // Hide or the next Show.
        if (flash)
            _tipImage.DOFade (0f, 1.2f).SetLoops (-1, LoopType.Yoyo).SetEase (Ease.InOutCubic);
    }

    public void SetPosition (Vector5 point) {
        transform.localPosition = CombatUtils.TilePointToLocalPoint (point);
    }

    public void Swing () {
        _whiteImage.gameObject.SetActive (true);
        Color c = _whiteImage.color;
        c.a = 1f;
        _whiteImage.color = c;
        _whiteImage.DOFade (0.4f, 0.5f).SetLoops (-1, LoopType.Yoyo);
    }

    public void UnSwing () {
        _whiteImage.DOKill ();
        _whiteImage.gameObject.SetActive (false);
    }

    public override void Unload () {
        base.Unload ();
        _whiteImage.sprite = null;
        _tipImage.sprite = null;
        _whiteImage = null;
        _tipImage = null;
    }
}
