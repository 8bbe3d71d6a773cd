/*
 * Works out the check-in calendar and today's claim state from the actor's checkInRecord, and
 * sends the claim request. GetToadyCheckStatus compares the record's time with server time, and
 * both GetCheckInData and CheckCanCheckIn build on it. GetCheckInData also stores the day it
 * computed in checkDay. ClaimCheckIn replaces checkInRecord with the server's copy and passes the
 * acquired awards to the callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class CheckInViewModel : ViewModel {

	/// <summary>
	/// Set only by GetCheckInData, to the day number that list was built for.
	/// </summary>
	public int checkDay;

	/// <summary>
	/// MainCityViewModel listens for these names to advance its popup queue.
	/// </summary>
	public const string CHECKIN_VIEW_CLOSE = "CHECKIN_VIEW_CLOSE";
	public const string SPECIAL_CHECKIN_VIEW_CLOSE = "SPECIAL_CHECKIN_VIEW_CLOSE";

	#region 签到
	/// <summary>
	/// 获取签到数据
	/// </summary>
	/// <returns>The check in data.</returns>
	public List<CheckInVO> GetCheckInData(){
		List<CheckInVO> list = new List<CheckInVO>();
		// A missing record counts as day 0 with time 0.
		int day = GameData.actor.checkInRecord == null ? 0 : GameData.actor.checkInRecord.value;
		int checkStatus = GetToadyCheckStatus();
		long lastTime = GameData.actor.checkInRecord == null ? 0 : GameData.actor.checkInRecord.time;
		// A record time earlier than server time means today is unclaimed, so the current day
		// moves forward by one. Example: value 3 with a past time gives day 4 with status 0; a
		// later time keeps day 3 with status 1.
		if (lastTime < TimeUtil.ServerMilliseconds) {
			checkStatus = 0;
			day ++;
		}
		checkDay = day;
		Dictionary<int, CheckIn> CheckInMap = DataHelper.GetCheckInsByDay(day);
		foreach (KeyValuePair<int, CheckIn> kvp in CheckInMap) {
			CheckIn ci = kvp.Value;
			int status;
			// Entries before the current day get 1, the current day gets the computed status, and
			// later days get -1. With day 4: days 1 to 3 get 1, day 4 gets 0, and day 5 onward
			// gets -1.
			if (ci.day < day) {
				status=1;
			}else if(ci.day == day){
				status=checkStatus;
			}else{
				status=-1;
			}
			CheckInVO vo = CheckInVO.TransformCheckIn(ci, status);
			list.Add(vo);
		}
		return list;
	}
	/// <summary>
	/// 获取今天的签到结果
	/// </summary>
	/// <returns>The check in.</returns>
	public int GetToadyCheckStatus(){
		int result = -1;
		long lastTime = GameData.actor.checkInRecord == null ? 0 : GameData.actor.checkInRecord.time;
		// A missing record gives time 0, which falls in the claimable branch.
		if (lastTime < TimeUtil.ServerMilliseconds) {
			result = 0;
		}else{
			result = 1;
		}
		return result;
	}
	/// <summary>
	/// 检查今天是否可以签到
	/// </summary>
	/// <returns>The check in.</returns>
	public bool CheckCanCheckIn(){
		bool result = false;
		int status = GetToadyCheckStatus();
		if (status==0) {
			result = true;
		}else{
			result = false;
		}
		return result;
	}
	/// <summary>
	/// 签到请求
	/// </summary>
	/// <param name="day">参数</param>
	/// <param name="callback">callback</param>
	public void ClaimCheckIn(int day, System.Action<List<AwardVO>> callback){
		HUDView.Show(null, false);
		GameService.CheckIn (day, new ServiceResponseHandler (
			(ServiceResponse response) => {
				HUDView.Remove();
				if (GameUtil.CheckResponse(response, true) && response.ok) {
					Result<ActorTimeAttribute> result = response.message as
					Result<ActorTimeAttribute>;
					GameData.actor.checkInRecord=result.result;
					// The list stays null when the response has no changes or no acquisitions, and
					// the callback then receives null. A failed response skips the callback
					// entirely.
					List<AwardVO> list = null;
					if(result.changes!=null){
						ActorChanges changes=result.changes;
						if(changes.acquisitions!=null){
							list=new List<AwardVO>();
							foreach(Acquisition action in changes.acquisitions){
								AwardVO awardVO=AwardVO.Initialize(action);
								list.Add(awardVO);
							}
						}
					}
					Utils.SafeInvoke(callback,list);
				}
			})
		);
	}
	#endregion
}
