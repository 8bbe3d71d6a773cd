/*
 * Animates an experience bar after combat. OnEnter reads a Tuple of the combat exp result and the
 * role's previous state. It then fills the bar once, or, on level-up, fills it to the old cap and
 * again from zero toward the new cap. A repeating timer plays an exp tick sound alongside the
 * fill, while the label counts down the exp still needed. When the animation ends, or the player
 * clicks to skip, Close waits half a second, stops the sound timer and closes the view; _closed
 * keeps this from being scheduled twice.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ExpUpView : BaseView
{
    public const string UI_RES_NAME = "ExpUpPanel";

    private UIText _expLabel;
    private UIText _nextLabel;
    private Progressbar _progressbar;
    private int _totalAmount;
    private int _exp;
    private int _maxExp;
    private Tween _tween;
    private Tween _tween2;
    private Tween _tween3;
    private Tween _tween4;
    private Sequence _sequence;
    private bool _closed;
    private long _timeId;
    private long _timeId2;

    public ExpUpView() { }

    public override void Init()
    {
        base.Init();
        _expLabel = uiComponents.texts[0] as UIText;
        _nextLabel = uiComponents.texts[1] as UIText;
        _progressbar = uiComponents.sliders[0].gameObject.AddComponent<Progressbar>();
        _progressbar.Initialize();

        InitStaticalLabel();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        // The bar starts empty until UpdatePrefab sets its range.
        _progressbar.slider.maxValue = 0;
        _progressbar.slider.value = 0;
        var t = data as Tuple<CombatActionSyncExpVo, RoleVO>;
        UpdatePrefab(t.First, t.Second);
    }

    private void UpdatePrefab(CombatActionSyncExpVo action, RoleVO roleVo)
    {
        _closed = false;
        _exp = action.exp;
        _maxExp = action.nextExp;
        if (action.isUpLevel)
        {
            UpdateLevelUpNextLabel(action, roleVo, Close);
        }
        else
        {
            // Without a level-up, action.exp is the new total and roleVo.exp the old one, so their
            // difference is the gain; action.nextExp is the bar's maximum.
            UpdateNextLabel(roleVo.exp, action.exp - roleVo.exp, action.nextExp, Close);
        }
    }

    private void UpdateNextLabel(float currentAmount, float addAmount, float totalAmount, System.Action callback = null)
    {
        float minT = 0f;
        float durationT = 0.09f;

        float _duration = 0.1f;
        float currentT = 0.09f;
        float per = addAmount / totalAmount;
        // num counts the tenths of the bar that the gain covers, rounded up, and each tenth takes
        // 0.09 s. For example, 350 gained of 1000 gives per 0.35, num 4 and a 0.36 s fill.
        double num = System.Math.Ceiling(per / _duration);
        _progressbar.slider.maxValue = totalAmount;
        _progressbar.slider.value = currentAmount;
        float t = (float)(durationT * num);
        if (t < minT)
        {
            t = minT;
        }
        _tween = _progressbar.slider.DOValue((currentAmount + addAmount), t).OnComplete(() =>
        {          
            Utils.SafeInvoke(callback);
        });

        _tween2 = DOTween.To(() => currentAmount, x => {
            currentAmount = x;
            // The label shows the exp still missing to the maximum, cut to a whole number on every
            // tween step.
            _nextLabel.text = Game.LOC_TEXT("BATTLE_TEXT_02") + " " + (int)(totalAmount - currentAmount);
        }, currentAmount + addAmount, t);

        var current = 0;
        // One tick sound plays every 0.09 s, num - 1 times with a minimum of one, so a num of 4
        // plays 3 sounds; the interval clears itself once done.
        var playNum = (int)num - 1;
        if (playNum < 1)
        {
            playNum = 1;
        }
        _timeId = Utils.SetInterval(() =>
        {
            if (current < playNum)
            {
                Game.SoundManager.PlaySound("audio_level_exp");
                current++;
            }
            else
            {
                Utils.ClearInterval(_timeId);
            }
        }, currentT); 
    }

    private void UpdateLevelUpNextLabel(CombatActionSyncExpVo action, RoleVO roleVo, System.Action callback)
    {
        float durationT = 0.09f;

        // On level-up the fill runs in two phases: from roleVo.exp to roleVo.nextExp, then from
        // zero to action.exp against action.nextExp.
        float firstAddAmount = roleVo.nextExp - roleVo.exp;
        float secondAddAmount = action.exp;
        float antAmount = firstAddAmount + secondAddAmount;
        float firstCurrentAmount = roleVo.exp;
        float secondCurrentAmount = 0f;
        float firstTotalAmount = roleVo.nextExp;
        float secondTotalAmount = action.nextExp;

        float _duration = 0.1f;
        float currentT = 0.09f;
        float firstPer = firstAddAmount / firstTotalAmount;
        float secondPer = secondAddAmount / secondTotalAmount;
        double firstNum = System.Math.Ceiling(firstPer / _duration);
        double secondNum = System.Math.Ceiling(secondPer / _duration);
        // Example: 750/1000 before and 375/1500 after. Both phases gain a quarter, so each num is
        // 3 and t and t2 are 0.27 s; the callback fires at 0.64 s and 5 tick sounds play.
        double num = firstNum + secondNum;
        float t = (float)(durationT * firstNum);
        float t2 = (float)(durationT * secondNum);
        _progressbar.slider.maxValue = roleVo.exp + firstAddAmount;
        _progressbar.slider.value = roleVo.exp;
        _sequence = DOTween.Sequence();

        _sequence.Insert(0, _progressbar.slider.DOValue((roleVo.exp + firstAddAmount), t));
        _sequence.Insert(0, DOTween.To(() => firstCurrentAmount, x => {
            firstCurrentAmount = x;
            _nextLabel.text = Game.LOC_TEXT("BATTLE_TEXT_02") + " " + (int)(firstTotalAmount - firstCurrentAmount);
        }, firstCurrentAmount + firstAddAmount, t).OnComplete(() => {
            // When phase one ends, the label jumps to the full requirement of the new level.
            _nextLabel.text = Game.LOC_TEXT("BATTLE_TEXT_02") + " " + (int)(secondTotalAmount);
        }));

        // At the end of phase one the bar is reset to the new level's range, and phase two starts
        // 0.05 s after this reset.
        _sequence.InsertCallback(t, () => { 
          
            _progressbar.slider.maxValue = secondTotalAmount;
            _progressbar.slider.value = 0;
        });
        _sequence.Insert(0.05f + t, _progressbar.slider.DOValue(secondAddAmount, t2));
        _sequence.Insert(0.05f + t, DOTween.To(() => secondCurrentAmount, x => {
            secondCurrentAmount = x;
            _nextLabel.text = Game.LOC_TEXT("BATTLE_TEXT_02") + " " + (int)(secondTotalAmount - secondCurrentAmount);
        }, secondCurrentAmount + secondAddAmount, t2));

        _sequence.InsertCallback(0.1f + t + t2, () =>
        {
            callback();
        });

        var current = 0;
        var playNum = (int)num - 1;
        if (playNum < 1)
        {
            playNum = 1;
        }
        _timeId = Utils.SetInterval(() =>
        {
            if (current < playNum)
            {
                Game.SoundManager.PlaySound("audio_level_exp");
                current++;
            }
            else
            {
                Utils.ClearInterval(_timeId);
            }
        }, currentT);
    }

    private void InitStaticalLabel()
    {
        _expLabel.text = Game.LOC_TEXT("BATTLE_TEXT_01");
    }

    public override void AddListener()
    {
        base.AddListener();
        UIEventTrigger.Get(gameObject).onClick = OnClick;       
    }

    public override void RemoveListener()
    {
        base.RemoveListener();
        UIEventTrigger.Get(gameObject).onClick = null;
    }

    void OnClick(GameObject go = null)
    {
        // Skipping stops the tweens, forces the sequence to its end state, and hands the final exp
        // and next-level values to the progress bar before closing.
        DOTween.Kill(_tween);
        DOTween.Kill(_tween2);
        if (_sequence != null)
        {
            _sequence.Kill(true);
        }
        _progressbar.UpdateValue(_exp, _maxExp);
        Close();
    }

    private void Close()
    {
        // Makes a second call from either the sequence callback or the click do nothing.
        if (_closed)
        {
            return;
        }
        _closed = true;
        // After the half-second delay the sound interval is cleared and the view is closed.
        _timeId2 = Utils.SetTimeout(() =>
        {
            Utils.ClearTimeout(_timeId2);
            Utils.ClearInterval(_timeId);
            Game.ViewManager.CloseView<ExpUpView>();
        }, 0.5f);
    }
}
