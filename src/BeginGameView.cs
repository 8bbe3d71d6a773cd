/*
 * Shows the start screen. The health-advice texts appear over an opaque background and fade out
 * over 0.5 s after a 1 s delay. When the title fade finishes, all views are removed and
 * LoadingView is shown. A hidden image counts taps and uploads the Unity log on the sixth tap.
 * OnExit restores alpha on some of the elements so the screen can be shown again.
 */
using UnityEngine;
using UnityEngine.UI;
using SRF;
using DG.Tweening;

/// <summary>
/// 游戏开始页
/// </summary>
public class BeginGameView : BaseView
{
    public const string UI_RES_NAME = "BeginGamePanel";
    private Image _logoImage;
    private Image _hideClickImage;
    private Image _bg;
    private Text _healthTitleText;
    private Text _healthText;
    private Text _bottomText;
    private int _count;


    public BeginGameView() : base() { }

    public override void Init()
    {
        base.Init();
        _logoImage = uiComponents.images[0];
        _hideClickImage = uiComponents.images[1];
        _bg = uiComponents.images[2];

        _healthTitleText = uiComponents.texts[0];
        _healthTitleText.text = Game.LOC_TEXT("HEALTH_TEXT_01");

        _healthText = uiComponents.texts[1];
        _healthText.text = Game.LOC_TEXT_N("HEALTH_TEXT_02");

        _bottomText = uiComponents.texts[2];
        _bottomText.text = Game.LOC_TEXT_N("HEALTH_TEXT_03");
    }

    public override void OnEnter()
    {
        base.OnEnter();
        _count = 0;
        // Only the title fade's completion triggers Exit; the other two fades use the same timing,
        // so all three end together after about 1.5 s.
        PlayHeadlthEffect().OnComplete(Exit);
    }
    /// <summary>
    /// 返厂logo动画
    /// </summary>
    /// <returns></returns>
    private Tweener PlayLogoImageEffect()
    {
        // The background fades at once over 0.5 s, while the returned logo fade waits 1 s, so
        // callers can chain onto the logo's end.
        _logoImage.gameObject.SetActive(true);
        _bg.DOFade(0f, 0.5f);
        return _logoImage.DOFade(0f, 0.5f).SetDelay(1f);
    }
    /// <summary>
    /// 健康游戏忠告动画
    /// </summary>
    /// <returns></returns>
    private Tweener PlayHeadlthEffect()
    {
        //显示游戏忠告
        _bg.CrossFadeAlpha(1.0f, 0f, false);
        // A zero duration makes the background opaque at once, undoing any earlier fade.
        _healthTitleText.gameObject.SetActive(true);
        _healthText.DOFade(0f, 0.5f).SetDelay(1f);
        _bottomText.DOFade(0f, 0.5f).SetDelay(1f);
        return _healthTitleText.DOFade(0f, 0.5f).SetDelay(1f);
    }

    private void Exit()
    {
        Game.ViewManager.RemoveAllView();
        Game.ViewManager.ShowView<LoadingView>();
    }
    /// <summary>
    /// Zero-duration fades set alpha back to 1 right away, so the next OnEnter starts with visible
    /// text.
    /// </summary>
    public override void OnExit()
    {
        base.OnExit();
        _logoImage.gameObject.SetActive(false);
        _healthTitleText.gameObject.SetActive(false);
        _logoImage.DOFade(1f, 0);
        _healthTitleText.DOFade(1f, 0);
        _healthText.DOFade(1f, 0);
    }


    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(_hideClickImage).onClick = delegate (GameObject go) {
            // Taps one to five only raise _count from 0 to 5. The sixth tap detaches this handler,
            // so each AddListener allows a single upload.
            if (_count < 5)
            {
                _count++;
                return;
            }
            UIEventTrigger.Get(_hideClickImage).onClick = null;
            Game.UploadUnityLog();
            _count = 0;
        };
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(_hideClickImage).onClick = null;
    }
}
