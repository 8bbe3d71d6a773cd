/*
 * Test panel with one button that logs out through the SDK and passes LoginAsync.LogoutOver as the
 * completion callback. The click handler is bound in AddListener and cleared in RemoveListener.
 */
using UnityEngine;

public class LogoutTestView : BaseView {
	public const string UI_RES_NAME = "TestLogoutPanel";

	private UIButton _logoutBtn;

	public override void Init() {
		base.Init();
		_logoutBtn = transform.GetComponentInChildren<UIButton>();
	}

	public override void AddListener() {
		base.AddListener();
		UIEventTrigger.Get(_logoutBtn).onClick = (GameObject go) => {
			Game.sdk.Logout(LoginAsync.LogoutOver);
		};
	}

	public override void RemoveListener() {
		base.RemoveListener();
		UIEventTrigger.Get(_logoutBtn).onClick  = null;
	}

	public override void OnEnter() {
		base.OnEnter();
	}
}
