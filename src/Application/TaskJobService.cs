/*
 * Stores scheduled jobs and keeps JobRunner in step with them. Saving and enabling schedule the
 * job again after the database write. Deleting unschedules it under the key "job:" plus its ID,
 * and running calls JobRunner right away. Delete, enable and run look the job up by name.
 */
using Quartz;

namespace Valrelio.Application;

/// <summary>任务作业，由 JobRunner 调度</summary>
public class TaskJobService : BaseService
{
    TaskJob Find(string name) => Db.Set<TaskJob>().FirstOrDefault(j => j.Name == name);

    public PageResult<TaskJobListItemDto> GetTaskJobList(TaskJobQueryParam query) =>
        MapPage<TaskJob, TaskJobListItemDto>(Db.Set<TaskJob>().Where(j => (string.IsNullOrEmpty(query.Name) || j.Name.Contains(query.Name)) && (query.IsEnable == null || j.IsEnable == query.IsEnable))
            .OrderByDescending(j => j.CreateTime).ToPageResult(query));

    public TaskJobDto GetTaskJobDetail(int taskId) => Get<TaskJob>(taskId) is { } job ? Map(job, new TaskJobDto()) : null;

    public string SaveTaskJob(TaskJobDto task)
    {
        if (string.IsNullOrEmpty(task.Name)) return "任务名称不能为空";
        // The cron text is checked with Quartz before anything is stored; a null Cron is tried as
        // "" and fails.
        if (!CronExpression.TryParse(task.Cron ?? "", out _)) return "Cron 表达式无效";
        var job = Map(task, Get<TaskJob>(task.ID) ?? new TaskJob());
        Save(job);
        // This follows Save so the job carries its stored ID. Waiting on the call means the method
        // returns only after scheduling is done.
        JobRunner.Schedule(job).Wait();
        return "";
    }

    public string DeleteTaskJob(string taskJobName)
    {
        var job = Find(taskJobName);
        if (job == null) return "任务不存在";
        // The job is unscheduled before its row is deleted.
        JobRunner.Unschedule("job:" + job.ID).Wait();
        return Delete<TaskJob>(job.ID);
    }

    public string EnableTaskJob(string taskJobName, bool isEnable)
    {
        var job = Find(taskJobName);
        if (job == null) return "任务不存在";
        job.IsEnable = isEnable;
        Db.SaveChanges();
        // Called after the flag is stored, whether enabling or disabling, so Schedule sees the new
        // IsEnable.
        JobRunner.Schedule(job).Wait();
        return "";
    }

    /// <summary>立即运行一次，返回 "" 或失败原因</summary>
    public string RunTaskJob(string taskJobName) => Find(taskJobName) is { } job ? JobRunner.Run(job.Name, job.Url, false).Result : "任务不存在";
}
