/*
 * Shows the turn-start banner for a combat round, then closes itself and runs a callback. OnEnter
 * unpacks the view data into a round number, a team type and a callback. Show picks the player or
 * enemy effect, writes the round number and plays the turn sounds, then starts Wait on Game.Mono.
 * Wait holds until the animator is in its "ui_turn" state and schedules a timeout of that state's
 * length, which closes the view and invokes the callback. Stop cancels the coroutine and any
 * pending timeout.
 */
using System;
using System.Collections;
using UnityEngine;

public class CombatRoundView : BaseView
{
	public const string UI_RES_NAME = "RoundPanel";

	private UIText _playerRoundText;

	private UIText _enemyRoundText;

	private GameObject _playerRoundEffect;

	private GameObject _enemyRoundEffect;

	private Action _callback;

	private long _timeoutId;

	private Coroutine _coroutine;

	public override void Init()
	{
		base.Init();
		this.InitComponent();
	}

	private void InitComponent()
	{
		// Slot order in uiComponents is fixed: objs 0 and 1 are the player and enemy effects, and
		// texts 0 and 1 are the matching round labels.
		this._playerRoundEffect = this.uiComponents.objs[0];
		this._enemyRoundEffect = this.uiComponents.objs[1];
		this._playerRoundText = (this.uiComponents.texts[0] as UIText);
		this._enemyRoundText = (this.uiComponents.texts[1] as UIText);
	}

	public override void OnEnter()
	{
		base.OnEnter();
		// The data must be a Tuple<int, int, Action> of round, team type and callback; any other
		// value makes tuple null and the next line throws.
		Tuple<int, int, Action> tuple = this.data as Tuple<int, int, Action>;
		this.Show(tuple.First, tuple.Second, tuple.Third);
	}

	private void Show(int round, int teamType, Action callback)
	{
		base.gameObject.SetActive(true);
		this._callback = callback;
		Animator component;
		// Only the attack team gets the player banner; every other team type value falls to the
		// enemy branch.
		if (teamType == CombatConstant.COMBAT_TEAM_TYPE_ATTACK)
		{
			this._playerRoundText.text = round.ToString();
			this._playerRoundEffect.gameObject.SetActive(true);
			component = this._playerRoundEffect.GetComponent<Animator>();
			Game.SoundManager.PlaySound("audio_battle_playerturn", false, 0f);
			// During the guide the background music is left unchanged, but the one-shot turn sound
			// still plays.
			if (!GameData.GuideEnable)
			{
				Game.SoundManager.PlayBGM("audio_bgm_player_turn", true, 0f);
			}
		}
		else
		{
			this._enemyRoundText.text = round.ToString();
			this._enemyRoundEffect.gameObject.SetActive(true);
			component = this._enemyRoundEffect.GetComponent<Animator>();
			Game.SoundManager.PlaySound("audio_battle_enemyturn", false, 0f);
			if (!GameData.GuideEnable)
			{
				Game.SoundManager.PlayBGM("audio_bgm_enemy_turn", true, 0f);
			}
		}
		// The coroutine runs on Game.Mono rather than on this view, and the handle is kept so Stop
		// can cancel it.
		this._coroutine = Game.Mono.StartCoroutine(this.Wait(component));
	}

	private IEnumerator Wait(Animator animator)
	{
		// It first waits for initialization and then for layer 0 to enter "ui_turn", because the
		// state length read below belongs to whatever state is current.
		yield return new WaitUntil(() => animator.isInitialized);
		yield return new WaitUntil(() => animator.GetCurrentAnimatorStateInfo(0).IsName("ui_turn"));
		float duration = animator.GetCurrentAnimatorStateInfo(0).length;
		// Close-and-callback fires after one length of the "ui_turn" state; the id is kept so Stop
		// can clear it.
		this._timeoutId = global::Utils.SetTimeout(delegate
		{
			Game.ViewManager.CloseView<CombatRoundView>(false, null);
			this._callback();
		}, duration);
		yield break;
	}

	public override void OnExitComplete()
	{
		base.OnExitComplete();
		// Both effects are hidden on exit so that the next Show leaves only the chosen one active.
		this._playerRoundEffect.gameObject.SetActive(false);
		this._enemyRoundEffect.gameObject.SetActive(false);
	}

	public override void Stop()
	{
		base.Stop();
		Game.Mono.StopCoroutine(this._coroutine);
		global::Utils.ClearTimeout(this._timeoutId);
	}
}
