/*
 * Backs the settings screen. It forwards BIND_GUEST_SUCCESS notifications to the BindGuestSuccess
 * event, reads the actor id, broadcasts GAME_SETTING_CHANGED through the actor, and sends
 * redeem-code requests.
 */
using System.Collections.Generic;

//VM的实现为GameSettingView提供用于数据交互的方法
public class GameSettingViewModel : ViewModel {

	public event System.Action BindGuestSuccess;

	public override string[] InterestedNotifications () {
		return new string[]{"BIND_GUEST_SUCCESS"};
	}
	public override void HandleNotification (Notice notice) {
		base.HandleNotification (notice);
		switch (notice.Name) {
		case "BIND_GUEST_SUCCESS":
			if(BindGuestSuccess!=null){
				BindGuestSuccess();
			}
			break;
		}
	}

    /// <summary>
	/// 获取玩家的ID.方法.
    /// </summary>
	public long GetActorId()
	{
		return GameData.actor.id;
	}

    /// <summary>
	/// 音频开启状态的改变的方法.
    /// </summary>
    public void OnGameSettingChanged()
    {
       GameData.actor.Notify("GAME_SETTING_CHANGED", null);
    }

    public void SendRedeemCodeRequest(string codeStr, System.Action<List<AwardVO>> callback) {
        HUDView.Show(null, false);
        GameService.ClaimCheckCode(codeStr, new ServiceResponseHandler((ServiceResponse response) => {
            HUDView.Remove();
			// Only CheckResponse gates this branch; response.ok is not tested here.
			if (GameUtil.CheckResponse(response, true)) {
				Result<ActorChanges> result = (Result<ActorChanges>)response.message;
                ActorChanges actorChanges = result.changes;
                List<Acquisition> acquisition = actorChanges.acquisitions;
                // The callback is skipped when the code grants no acquisitions, so the caller gets
                // no call in that case or on a failed response.
                if (acquisition == null || acquisition.Count <= 0) return;
				List<AwardVO> vos = new List<AwardVO>();
                acquisition.ForEach((Acquisition action) => {
					vos.Add(AwardVO.Initialize(action));
				});
				callback(vos);
			}
		}));
	}
}
