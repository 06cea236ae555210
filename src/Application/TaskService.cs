/*
 * Follows the same pattern for SysTask entries: the cron is checked with Quartz, the task is saved
 * and then scheduled again in JobRunner. The unschedule key is "task:" plus the ID.
 */
using Quartz;

namespace Valrelio.Application;

/// <summary>系统任务（旧版），由 JobRunner 调度</summary>
public class TaskService : BaseService
{
    public PageResult<SysTask> GetTaskList(TaskQuery query) =>
        Db.Set<SysTask>().Where(t => string.IsNullOrEmpty(query.TaskName) || t.TaskName.Contains(query.TaskName)).OrderByDescending(t => t.CreateTime).ToPageResult(query);

    public SysTask GetDetail(Guid? taskId) => Get<SysTask>(taskId);

    public string SaveTask(SysTask task)
    {
        if (!CronExpression.TryParse(task.Cron ?? "", out _)) return "Cron 表达式无效";
        Save(task);
        JobRunner.Schedule(task).Wait();
        return "";
    }

    public string DelTask(Guid? taskId)
    {
        JobRunner.Unschedule("task:" + taskId).Wait();
        return Delete<SysTask>(taskId);
    }

    public string UpTaskStatus(Guid? taskId, Entity.TaskStatus? status)
    {
        var task = Get<SysTask>(taskId);
        // A missing task or a null status returns a message before anything changes.
        if (task == null || status == null) return "参数错误";
        task.Status = status.Value;
        Db.SaveChanges();
        // The task is scheduled again only after its new status is saved.
        JobRunner.Schedule(task).Wait();
        return "";
    }
}
