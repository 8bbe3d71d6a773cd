/*
 * Requests the activity list from GameService while HUDView is shown, stores the result in
 * actorEvents and passes it to callBack.
 */
using UnityEngine;
using System.Collections.Generic;

public class ActivityViewModel : ViewModel
{
    public List<ActorEvent> actorEvents;

    public const string ACTIVITY_VIEW_CLOSE = "ACTIVITY_VIEW_CLOSE";

    public void GetActivityData(System.Action<List<ActorEvent>> callBack)
    {
        HUDView.Show();
        GameService.GetActivity((response) =>
        {
            HUDView.Remove();
            // If the check fails or the response isn't ok, callBack never runs and actorEvents
            // keeps its old value.
            if (GameUtil.CheckResponse(response))
            {
                if (response.ok)
                {
                    var _data = response.message as Result<List<ActorEvent>>;
                    actorEvents = _data.result;
                    callBack.SafeInvoke(actorEvents);
                }
            }
        });
    }
}
