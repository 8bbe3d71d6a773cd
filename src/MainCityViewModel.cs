/*
 * Drives the main city's red-point checks and the queue of popups shown on entry. Mail is checked
 * through a server request, story red points from the cached chapters, and tasks from the cached
 * tasks, which are loaded first when absent. Each check reports through a callback.
 * EnterMainCityCheck calls QueueAction.Over and then queues the open-events check on the first
 * visit and the check-in view when today is claimable. The close notifications from those views
 * call QueueOver so the queue moves on.
 */
using System;

using System.Collections.Generic;

/// <summary>
/// 主城的ViewModel
/// </summary>
public class MainCityViewModel : ViewModel{

	public event Action MailRedPoint;
	public event Action TaskRedPoint;

	public override string[] InterestedNotifications () {
		return new string[] { "STAMINA_CHANGED", "TASK_STATUS_CHANGE", "MAIL_STATUS_CHANGE", "ACTIVITY_VIEW_CLOSE", "CHECKIN_VIEW_CLOSE", "SPECIAL_CHECKIN_VIEW_CLOSE" };
	}

	public override void HandleNotification (Notice notice) {
		base.HandleNotification (notice);
		switch (notice.Name) {
		case "TASK_STATUS_CHANGE":
			if(TaskRedPoint!=null){
				this.TaskRedPoint();
			}
			break;
		case "MAIL_STATUS_CHANGE":
			if(MailRedPoint!=null){
				this.MailRedPoint();
			}
			break;
		case "STAMINA_CHANGED":
			// A stamina change makes the view model dispatch a change, so bound views refresh.
			DispatchChange();
			break;
		case "ACTIVITY_VIEW_CLOSE":
		case "CHECKIN_VIEW_CLOSE":
		case "SPECIAL_CHECKIN_VIEW_CLOSE":
			QueueOver();
			break;
		}
	}
	/// <summary>
	/// 检测邮件的红点
	/// </summary>
	/// <param name="callBack">有红点 true 无 false.</param>
	public void CheckMailRedPoint(Action<bool> callBack){
		bool isShow=false;
		// A red point is reported when any mail has status 0. On a failed response the callback is
		// not run.
		GameService.MailBox(new ServiceResponseHandler((ServiceResponse response) => {
            if (GameUtil.CheckResponse(response, false) && response.ok)
            {
				Result<List<ActorMail>> result=response.message as Result <List<ActorMail>>;
				List<ActorMail> actorMails=result.result;
				foreach(ActorMail mail in actorMails){
					if(mail.status==0){
						isShow=true;
						break;
					}
				}
				Utils.SafeInvoke(callBack,isShow);
			}
		}));
	}

    /// <summary>
    /// 检测战役和天下演义的红点
    /// </summary>
    /// <param name="callBack">有红点 true 无 false.</param>
    public void CheckStoryRedPoint(Action<bool> callBack) {
        bool isShow = false;
        // Chapter type 1 is checked first; type 21 is checked only when type 1 found nothing, and
        // is skipped if its list is null.
        List<ActorChapter> actorChapters = GameData.actor.GetActorChapters(1);
        isShow = CheckSpecialStory(actorChapters);
        if (!isShow) {
            List<ActorChapter> tonkyakudebbchapters = GameData.actor.GetActorChapters(21);
            if (tonkyakudebbchapters != null) {
                isShow = CheckSpecialStory(tonkyakudebbchapters);
            }
        }
        Utils.SafeInvoke(callBack, isShow);
    }

    /// <summary>
    /// 检测特别演义的红点
    /// </summary>
    /// <param name="callBack">有红点 true 无 false.</param>
    public void CheckSpecialStoryRedPoint(Action<bool> callBack) {
        bool isShow = false;
        List<ActorChapter> actorChapters = GameData.actor.GetActorChapters(8);
        isShow = CheckSpecialStory(actorChapters);
        if (!isShow) {
            actorChapters = GameData.actor.GetActorChapters(10);
            isShow = CheckSpecialStory(actorChapters);
        }
        Utils.SafeInvoke(callBack, isShow);
    }

    private bool CheckSpecialStory(List<ActorChapter> actorChapters) {
        bool isShow = false;
        // Returns true at the first site with status 0 in any chapter, and false for an empty
        // list.
        for (int i = 0; i < actorChapters.Count; i++) {
            ActorChapter actorChapter = actorChapters[i];
            IntJsonMap<ActorSite> sites = actorChapter.sites;
            foreach (KeyValuePair<int, ActorSite> kvp in sites) {
                if (kvp.Value.status == 0) { //为0代表可进攻
                    isShow = true;
                    return isShow;
                }
            }
        }
        return isShow;
    }

	/// <summary>
	/// 检测任务的红点
	/// </summary>
	/// <param name="callBack">有红点 true 无 false.</param>
	public void CheckTaskRedPoint(Action<bool> callBack){
        Action RefreshTaskStatus = delegate {
            IntJsonMap<IntJsonMap<ActorTask>> actorTasks = GameData.actor.tasks;
            bool hasRed = CheckTask(actorTasks);
            Utils.SafeInvoke(callBack, hasRed);
        };

		// When tasks are not cached yet, they are loaded first and evaluated in the load callback.
		if (GameData.actor.tasks == null) {
            GameUtil.LoadActorTasks(delegate {
                RefreshTaskStatus();
            });
		}else{
            RefreshTaskStatus();
        }
	}

    private bool CheckTask(IntJsonMap<IntJsonMap<ActorTask>> actorTasks){
        bool isShow = false;
        foreach (KeyValuePair<int, IntJsonMap<ActorTask>> kvp in actorTasks) {
			foreach (KeyValuePair<int, ActorTask> kvp1 in kvp.Value) {
				// Any task with status 2 in any group gives a red point.
				if (kvp1.Value.status == 2) {
					isShow = true;
					return isShow;
				}
			}
        }
        return isShow;
    }

	public void CheckCheckIn(){
		// Shows CheckInView directly, outside the queue, and only after the first main-city visit
		// has been handled.
		if (!GameData.actor.isFirstOpenMainCity) {
			if(Game.ViewModelManager.checkInViewModel.CheckCanCheckIn()){
				Game.ViewManager.ShowView<CheckInView>();
			}
		}
	}

	public void EnterMainCityCheck(){
		QueueAction.Instance.Over ();
		if (GameData.actor.isFirstOpenMainCity) {
			AnalyticsUtils.LogEvent("gameflow_main_city");
			GameData.actor.isFirstOpenMainCity = false;
			// The flag is cleared so later entries skip this branch. CheckOpenEvents is queued
			// ahead of the check-in view, so the activity view comes first.
			QueueAction.Instance.Add(CheckOpenEvents);
		}

		if (Game.ViewModelManager.checkInViewModel.CheckCanCheckIn ()) {
			QueueAction.Instance.Add (()=>{
				Game.ViewManager.ShowView<CheckInView>();
			});
		}
	}

	public void CheckOpenEvents(){
		Game.ViewModelManager.activityViewModel.GetActivityData (delegate(List<ActorEvent> actorEvents) {
			// With no events, Over is called so the queue proceeds without the activity view.
			// Otherwise the view's ACTIVITY_VIEW_CLOSE notice later calls QueueOver.
			if(!Utils.IsEmpty(actorEvents)){
				Game.ViewManager.ShowView<ActivityView> ();
			}else{
				QueueAction.Instance.Over();
			}
		});
	}

	/// <summary>
	/// The _index argument is not used.
	/// </summary>
	private void QueueOver(int _index=0){
		QueueAction.Instance.Over ();
	}
}
