/*
 * Loads the task dashboard from the server, copies its tasks onto GameData.actor, and turns them
 * into view groups for the task screen. GroupedActorTask needs actorTaskDashboard to be set, which
 * OpenTask, RefreshTaskDashboard and ClaimAllTaskAward do. It merges the actor's tasks with
 * unlocked tasks that are still within their time window, groups them by series, and stores the
 * groups in taskVOGroup, which GetTaskVOInTaskGroup searches. The claim calls either show awards
 * or reload the dashboard, and a TASK_STATUS_CHANGE notice triggers RefreshTaskView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TaskViewModel : ViewModel
{
    /// <summary>
    /// The last dashboard received from the server. It stays null until one of the loading calls
    /// succeeds.
    /// </summary>
    public ActorTaskDashboard actorTaskDashboard;
    public Action RefreshTaskView;

    /// <summary>
    /// Set only by GroupedActorTask. Each inner list holds the tasks of one series.
    /// </summary>
    public List<List<TaskVO>> taskVOGroup;

    public TaskViewModel(){}

    public void OpenTask(Action callBack)
    {
        HUDView.Show();
        GameService.ActorTasks(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<ActorTaskDashboard> res = response.message as Result<ActorTaskDashboard>;
                actorTaskDashboard = res.result;
                GameData.actor.tasks = actorTaskDashboard.tasks;
                callBack();
            }
        });
    }

    public void GroupedActorTask(IntJsonMap<IntJsonMap<ActorTask>> actorTasks)
    {
        List<List<TaskVO>> temp = new List<List<TaskVO>>();//任务分类组
        List<TaskVO> taskVoList = new List<TaskVO>();//所有任务列表
        //<taskId, ActorTask> 拆开处理
        foreach (KeyValuePair<int, IntJsonMap<ActorTask>> keyValuePair in actorTasks)
        {
            // Each inner map is flattened into its values. The outer key only groups them and is
            // not kept.
            List<ActorTask> listS = keyValuePair.Value.Values.ToList<ActorTask>();
            List<TaskVO> vos = new List<TaskVO>();
            for (int i = 0; i < listS.Count; i++)
            {
                TaskVO vo = TaskVO.TransformActorTask(listS[i]);
                vos.Add(vo);
            }
            taskVoList.AddRange(vos);
        }
        #region 解锁的任务

        // Adds tasks from the dashboard's status map that the actor's task lists do not already
        // contain.
        foreach (KeyValuePair<int, TimeValue> keyValuePair in actorTaskDashboard.allTaskStatus)
        {
            Task task = DataHelper.GetTask(keyValuePair.Key);
            if (task != null)
            {
                TimeValue v = keyValuePair.Value;

                long needTime;
                // Type 1 tasks use the time left until the next 5:00, taken from RemainingTime.
                // Other tasks end at the status time plus the task's endTime.
                if (task.type == 1)
                {
                    needTime = (long)RemainingTime().TotalMilliseconds;
                }
                else
                {
                    long endTime = (v.time + task.endTime);
                    // For example, time 1,000,000 and endTime 500,000 with a server time of
                    // 1,200,000 give needTime 300,000, so the task is kept. At a server time of
                    // 1,600,000, needTime is -100,000 and the task is skipped.
                    needTime = endTime - TimeUtil.ServerMilliseconds;
                }

                // A needTime of exactly zero still counts as open.
                if (needTime >= 0)
                {
                    bool contanis = false;
                    // A linear search by task id stops tasks already built from the actor's data
                    // from being added a second time.
                    for (int i = 0; i < taskVoList.Count; i++)
                    {

                        if (taskVoList[i].taskId == task.id)
                        {
                            contanis = true;
                            break;
                        }
                    }
                    if (contanis == false)
                    {
                        TaskVO vo = TaskVO.TransformTask(task, v.value, v.time);
                        taskVoList.Add(vo);
                    }
                }
            }
        }

        #endregion 解锁的任务

        {
            // GroupBy keeps the order in which each series first appears. The sort below then
            // fixes the final order.
            IEnumerable<IGrouping<int, TaskVO>> enumerable = taskVoList.GroupBy(ac => ac.series);
            foreach (IGrouping<int, TaskVO> item in enumerable)
            {
                List<TaskVO> list = item.ToList<TaskVO>();
                SortActorTasks(list);
                temp.Add(list);
            }
            temp.Sort((List<TaskVO> a, List<TaskVO> b) => {
                // Groups are ordered by the type of their first task, then by that task's series.
                // Calling First is safe here because GroupBy never produces an empty group.
                return a.First<TaskVO>().type.CompareTo(b.First<TaskVO>().type) == 0 ? a.First<TaskVO>().series.CompareTo(b.First<TaskVO>().series) : a.First<TaskVO>().type.CompareTo(b.First<TaskVO>().type);
            });
            this.taskVOGroup = temp;
        }
    }

    /// <summary>
    /// 排序
    /// </summary>
    public void SortActorTasks(List<TaskVO> taskVOs)
    {
        // Tasks with status 2 come first, other statuses follow in ascending order, and ties are
        // ordered by sn. For example, statuses 0, 2 and 1 end up ordered as 2, 0, 1.
        taskVOs.Sort(delegate (TaskVO a, TaskVO b)
        {
            return a.status.CompareTo(b.status) == 0 ? a.sn.CompareTo(b.sn) : (b.status == 2 && a.status != 2 ? 1 : ((a.status == 2 && b.status != 2) ? -1: a.status.CompareTo(b.status)));
        });
    }

    public override string[] InterestedNotifications()
    {
        // Returns only this name and does not include the base class's names.
        return new string[] { "TASK_STATUS_CHANGE" };
    }

    public override void HandleNotification(Notice notice)
    {
        base.HandleNotification(notice);
        switch (notice.Name)
        {
            case "TASK_STATUS_CHANGE":
                if (RefreshTaskView != null)
                {
                    RefreshTaskView();
                }
                break;
        }
    }
    /// <summary>
    /// 完成任务
    /// </summary>
    public void ClaimTaskAward(int taskId)
    {
        HUDView.Show();
        GameService.PickTaskAward(taskId, delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                // The response's acquisitions become award objects, which are shown in the award
                // view with a null action. The dashboard is not reloaded here.
                Result<ActorChanges> result = response.message as Result<ActorChanges>;
                List<AwardVO> awardVos = new List<AwardVO>();
                result.changes.acquisitions.ForEach(delegate(Acquisition acq)
                {
                    awardVos.Add(AwardVO.Initialize(acq));
                });
                Game.ViewManager.ShowView<AwardView>(new Tuple<List<AwardVO>,Action>(awardVos, null));
                Game.DDNAManager.SendGameFlow("task_claim", string.Empty, taskId.ToString(), string.Empty, string.Empty);
            }
        });
    }
    /// <summary>
    /// 一键完成任务
    /// </summary>
    public void ClaimAllTaskAward(Action callBack)
    {
        HUDView.Show();
        GameService.PickTaskAwards(delegate (ServiceResponse response) {
            HUDView.Remove();
            if (GameUtil.CheckResponse(response) && response.ok)
            {
                Result<ActorTaskDashboard> res = response.message as Result<ActorTaskDashboard>;
                // The actor's tasks are replaced before the notice is sent and before callBack and
                // RefreshTaskView run.
                actorTaskDashboard = res.result;
                GameData.actor.tasks = actorTaskDashboard.tasks; 
                GameData.actor.Notify("TASK_STATUS_CHANGE", null);
                callBack();
                if (RefreshTaskView != null)
                {
                    RefreshTaskView();
                }
                Game.DDNAManager.SendGameFlow("task_claim_all", string.Empty, string.Empty, string.Empty, string.Empty);
            }
        });
    }

    /// <summary>
    /// 任务完成之后刷新面板
    /// </summary>
    public void RefreshTaskDashboard(Action callBack)
    {
        HUDView.Show();
        GameService.ActorTasks(delegate (ServiceResponse response) {
            HUDView.Remove();
            // This checks only CheckResponse, not response.ok, and callBack may be null.
            if (GameUtil.CheckResponse(response))
            {
                Result<ActorTaskDashboard> result = response.message as Result<ActorTaskDashboard>;
                actorTaskDashboard = result.result;

                GameData.actor.tasks = actorTaskDashboard.tasks;
                if (callBack != null)
                {
                    callBack();
                }
            }
        });
    }

    /// <summary>
    /// 获取所有可领取的奖品
    /// </summary>
    public List<AwardVO> GetAllCompleteTaskAwards()
    {
        List<AwardVO> awards = new List<AwardVO>();
        foreach (KeyValuePair<int, IntJsonMap<ActorTask>> keyValuePair in GameData.actor.tasks)
        {
            if (keyValuePair.Value.Count != 0)
            {
                foreach (KeyValuePair<int, ActorTask> pair2 in keyValuePair.Value)
                {
                    // Only tasks with status 2 contribute, and each adds one award for every
                    // reward in its task's list. Empty maps are skipped.
                    if (pair2.Value.status == 2)
                    {
                        List<Reward> list = pair2.Value.task.rewards;
                        for (int i = 0; i < list.Count; i++)
                        {
                            AwardVO vo = AwardVO.Initialize(list[i]);
                            awards.Add(vo);
                        }
                    }
                }
            }
        }
        return awards;
    }

    /// <summary>
    /// 获取任务vo
    /// </summary>
    public TaskVO GetTaskVOInTaskGroup(int taskId)
    {
        TaskVO taskVO = null;
        // taskVOGroup must be set by GroupedActorTask first. The break leaves only the inner loop,
        // so if the id appears in several groups, the last match wins.
        for (int i = 0; i < this.taskVOGroup.Count; i++)
        {
            for (int j = 0; j < this.taskVOGroup[i].Count; j++)
            {
                if (this.taskVOGroup[i][j].taskId == taskId)
                {
                    taskVO = this.taskVOGroup[i][j];
                    break;
                }
            }
        }
        return taskVO;
    }

    /// <summary>
    /// 计算离凌晨5点剩余时间
    /// </summary>
    public TimeSpan RemainingTime()
    {
        DateTime time;
        // Before 5:00, the target is 5:00 today. From 5:00 on, it is 23:59:59 today plus five
        // hours and two seconds, which is 5:00:01 tomorrow. For example, at 22:00 the result is 7
        // hours and 1 second.
        if (TimeUtil.ServerDate.Hour <= 4)
        {
            // DateTime.Parse reads the short date string using the current culture.
            time = DateTime.Parse(TimeUtil.ServerDate.ToShortDateString() + " 5:00:00");
        }
        else
        {
            time = DateTime.Parse(TimeUtil.ServerDate.ToShortDateString() + " 23:59:59");
            long time2 = TimeUtil.DateToMilliseconds(time) + 3600 * 5 * 1000 + 2 * 1000;
            time = TimeUtil.MillisecondsToDate(time2);
        }
        DateTime date = TimeUtil.ServerDate;
        return (time - date);
    }
}
