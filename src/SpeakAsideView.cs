/*
 * Plays narration lines one at a time with DOTween fades. OnEnter keeps an optional close callback
 * from data, loads narration list 1 and shows its first line. Each line fades in and schedules the
 * next one, and a tap on the panel can also advance. The _playing flag blocks advancing until a
 * timeline callback clears it. When the list runs out, or the close button is pressed, the view
 * closes and the callback is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DG.Tweening;

public class SpeakAsideView : BaseView
{
	public const string UI_RES_NAME = "SpeakAsidePanel";

	private UIText _desText;
	private UIButton _closeBtn;
	private UIButton _nextBtn;
	private Image _bg;
    private List<Narration> _narrationList;
	/// <summary>
	/// OnEnter assigns this only for non-null data, so a null entry keeps the callback from an
	/// earlier entry.
	/// </summary>
	private System.Action _closeAction;
	private bool _playing;
    private Narration _narration;
	private DG.Tweening.Sequence _sequence;

	public override void Init()
	{
		base.Init();

		_desText = uiComponents.texts[0] as UIText;
        _closeBtn = uiComponents.buttons[0] as UIButton;
        _closeBtn.buttonText.text = Game.LOC_TEXT("BTN_05");
		_nextBtn = uiComponents.buttons[1] as UIButton;
		_bg = uiComponents.images[0];

        var circleOutline = _desText.GetComponent<CircleOutline>();
        circleOutline.circleCount = 3;
        circleOutline.firstSample = 2;
        circleOutline.sampleIncrement = 3;
        _nextBtn.gameObject.SetActive(false);
	}

	public override void OnEnter()
	{
        base.OnEnter();

		if (data != null)
			_closeAction = data as System.Action;

        _playing = false;

        // ShowDialogue removes lines from the front of this list as it shows them.
        _narrationList = DataHelper.GetNarrations(1);
        ShowDialogue();

        PlayBGM();
    }
    private void PlayBGM()
	{
		Game.SoundManager.PlayBGM("audio_bgm_main", true, 0f);
	}

	private void ShowDialogue(GameObject go = null)
	{
		// Ignores taps while a line is still starting. The callback at 0.1 + fadeOutTime in
		// UpdateDialogueText clears _playing.
		if (_playing)
		{
			return;
		}

        _playing = true;
        // Once no lines remain, the view closes and the callback runs. _playing stays true, so
        // later taps return at once.
        if(Utils.IsEmpty(_narrationList))
        {
            Game.ViewManager.CloseView<SpeakAsideView>();
            Utils.SafeInvoke(_closeAction);
            return;
        }

        _narration = _narrationList[0];
        _narrationList.RemoveAt(0);

        // Kills the previous timeline so its pending callback cannot call ShowDialogue a second
        // time.
        if (_sequence != null)
            _sequence.Kill();

        UpdateDialogueText(_narration.str, _narration.time);
        Game.DDNAManager.SendGameFlow("narration", string.Empty, _narration.sn.ToString(), string.Empty, string.Empty);
    }

	///Fade in/out dialogue text
	private void UpdateDialogueText(string des, float spanTime)
	{
		// Timeline: at 0 the text is made transparent and replaced, with escaped "\n" turned into
		// real newlines. At 0.1 a 2-second fade-in starts. At 1.1 taps are re-enabled and the next
		// button shows, before the fade ends at 2.1. At 0.1 + 2 + spanTime the next line is shown;
		// for spanTime 3 that is 5.1 seconds.
		float fadeInTime = 2f;
		float fadeOutTime = 1f;
		_sequence = DG.Tweening.DOTween.Sequence().SetAutoKill(true);
		_sequence.Insert(0f, _desText.DOFade(0f, 0f));
        _sequence.InsertCallback(0f, () => {
			_desText.text = string.Empty;
			string text = des.Replace("\\n","\n");
			_desText.text = text;
		});
        _nextBtn.gameObject.SetActive(false);
        _sequence.Insert(0.1f, _desText.DOFade(1f, fadeInTime));
        _sequence.InsertCallback(0.1f + fadeOutTime, () =>
        {
			_playing = false;
            _nextBtn.gameObject.SetActive(true);
		});
		_sequence.InsertCallback(0.1f + fadeInTime + spanTime, () => {
			ShowDialogue();
		});
	}

	private void Close(GameObject go)
	{
		// Killing the sequence stops any pending auto-advance before the view closes and a
		// narration_skip game flow event is sent.
		if(_sequence != null)
            _sequence.Kill();
		_playing = false;
        Game.ViewManager.CloseView<SpeakAsideView>();
        Game.DDNAManager.SendGameFlow("narration_skip", string.Empty, string.Empty, string.Empty, string.Empty);
        Utils.SafeInvoke(_closeAction);
	}

	public override void OnExit()
	{
        base.OnExit();
	}

	public override void AddListener()
	{
        base.AddListener();
		// A tap anywhere on the panel calls ShowDialogue, which advances only once _playing is
		// false.
		UIEventTrigger.Get(gameObject).onClick = ShowDialogue;
		UIEventTrigger.Get(gameObject).PlaySound(false);
        UIEventTrigger.Get(_closeBtn).onClick = Close;
    }

	public override void RemoveListener()
	{
        base.RemoveListener();
		UIEventTrigger.Get(gameObject).onClick = null;
        UIEventTrigger.Get(_closeBtn).onClick = null;
    }
}
