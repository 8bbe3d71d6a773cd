/// <summary>
/// Records a task's status and progress before and after a change, so the two states can be
/// compared.
/// </summary>
public class TaskChangeVO
{
	public TaskChangeVO(ActorTask currentActorTask)
	{
		this.id = currentActorTask.id;
		this.taskId = currentActorTask.taskId;
		// When there is no earlier record, the previous status is fixed at 1 and the previous
		// progress at "0".
		this.lastStatus = 1;
		this.currentStatus = currentActorTask.status;
		// 因为有初始化没有的，所以lastProgress设置为0
		this.lastProgress = "0";
		this.currentProgress = currentActorTask.progress;
	}

	/// <summary>
	/// Ids and current values come from currentActorTask; only the previous status and progress
	/// come from lastActorTask.
	/// </summary>
	public TaskChangeVO(ActorTask lastActorTask, ActorTask currentActorTask)
	{
		this.id = currentActorTask.id;
		this.taskId = currentActorTask.taskId;
		this.lastStatus = lastActorTask.status;
		this.currentStatus = currentActorTask.status;
		this.lastProgress = lastActorTask.progress;
		// 因为有初始化没有的，所以lastProgress设置为0
		if (lastProgress == null)
		{
			lastProgress = "0";
		}
		this.currentProgress = currentActorTask.progress;
	}

	public long id { get; set; }
	public int taskId { get; set; }
	public int lastStatus { get; set; }
	public int currentStatus { get; set; }
	public string currentProgress { get; set; }
	public string lastProgress { get; set; }
}
