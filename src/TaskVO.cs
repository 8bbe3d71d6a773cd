/*
 * Flattens a task record into a view object so that it does not depend on the Task menu data.
 * TransformActorTask copies an actor's task together with fields of its Task. TransformTask builds
 * a view from a Task alone, plus a given status and accept time.
 */
using UnityEngine;

/// <summary>
/// 角色任务的显示值对象。
/// <para>用以解决玩家任务数据和任务菜单数据必须绑定存在的依赖。</para>
/// </summary>
public class TaskVO {
    public long id;
    public int taskId;
    public int status;
    public long acceptTime;
    public string progress;

    // Task.
    public int type;
    public int series;
    public int sn;
    public long endTime;

    public static TaskVO TransformActorTask(ActorTask actorTask){
        TaskVO vo = new TaskVO();
        vo.id = actorTask.id;
        vo.taskId = actorTask.taskId;
        vo.status = actorTask.status;
        vo.acceptTime = actorTask.acceptTime;
        vo.progress = actorTask.progress;
        // actorTask.task must resolve to a Task, because its fields fill the rest of the view.
        Task task = actorTask.task;
        vo.type = task.type;
        vo.series = task.series;
        vo.sn = task.sn;
        vo.endTime = task.endTime;
        return vo;
    }

    public static TaskVO TransformTask(Task task,int status,long acceptTime){
        TaskVO vo = new TaskVO();
        // 以下三项使用TaskVO作为临时接受任务标记。
        vo.taskId = task.id;
        // id stays 0 here because only Task data is given.
        vo.status = status;
        vo.acceptTime = acceptTime;

        vo.type = task.type;
        vo.series = task.series;
        vo.sn = task.sn;
        vo.endTime = task.endTime;
        return vo;
    }
}
