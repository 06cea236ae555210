/*
 * Runs scheduled HTTP calls. Start builds and starts one static Quartz scheduler, then registers
 * each enabled TaskJob and SysTask under a key prefixed "job:" or "task:". Schedule and Unschedule
 * both use that scheduler, so Start must have run first. When a trigger fires, Execute reads the
 * stored name and url and hands them to Run. The "task:" prefix on the job key decides which log
 * table Run writes to.
 */
using Quartz;

namespace Valrelio.Application;

/// <summary>Quartz 调度：启用的任务按 Cron 运行，每次 GET 调用任务的 Url 并写运行日志</summary>
public class JobRunner : IJob
{
    public static IScheduler Scheduler { get; private set; }
    /// <summary>
    /// One client is shared by all runs. A GET that takes longer than 60 seconds throws, and Run
    /// records that as a failure.
    /// </summary>
    static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(60) };

    /// <summary>程序启动时调度所有启用的任务作业和系统任务</summary>
    public static async Task Start()
    {
        Scheduler = await QuartzSchedulerBuilder.Create(_ => { }).BuildScheduler();
        await Scheduler.Start();
        using var db = new ValrelioDbContext();
        foreach (var job in db.Set<TaskJob>().Where(j => j.IsEnable).ToList()) await Schedule(job);
        foreach (var task in db.Set<SysTask>().Where(t => t.Status == Entity.TaskStatus.Enabled).ToList()) await Schedule(task);
    }

    public static Task Schedule(TaskJob job) => Schedule("job:" + job.ID, job.Name, job.Cron, job.Url, job.IsEnable);
    public static Task Schedule(SysTask task) => Schedule("task:" + task.ID, task.TaskName, task.Cron, task.Url, task.Status == Entity.TaskStatus.Enabled);

    /// <summary>先取消原调度，启用时按 Cron 重新调度</summary>
    static async Task Schedule(string key, string name, string cron, string url, bool enabled)
    {
        // Deleting first turns this into an upsert. The job and its trigger share one key, so
        // saving again replaces the old schedule, and a disabled job simply stays deleted.
        await Scheduler.DeleteJob(new JobKey(key));
        if (enabled)
            await Scheduler.ScheduleJob(JobBuilder.Create<JobRunner>().WithIdentity(key).UsingJobData("name", name).UsingJobData("url", url).Build(),
                TriggerBuilder.Create().WithIdentity(key).WithCronSchedule(cron).Build());
    }

    public static async Task Unschedule(string key) => await Scheduler.DeleteJob(new JobKey(key));

    public async ValueTask Execute(IJobExecutionContext context, CancellationToken cancellationToken)
    {
        var data = context.JobDetail.JobDataMap;
        await Run(data.GetString("name"), data.GetString("url"), context.JobDetail.Key.Name.StartsWith("task:"));
    }

    /// <summary>GET 调用 url，写 TaskJobLog（系统任务写 TaskLog）；成功返回 ""，失败返回错误</summary>
    public static async Task<string> Run(string name, string url, bool isSysTask)
    {
        bool success;
        string result;
        try
        {
            using var response = await Http.GetAsync(url);
            result = await response.Content.ReadAsStringAsync();
            success = response.IsSuccessStatusCode;
            // A non-2xx reply is stored as the status code followed by the body, for example "404
            // Not Found".
            if (!success) result = $"{(int)response.StatusCode} {result}";
        }
        catch (Exception ex)
        {
            (success, result) = (false, ex.Message);
        }
        // The log row is written in its own context after the call, whether the GET succeeded,
        // failed or threw.
        using var db = new ValrelioDbContext();
        db.Add(isSysTask ? new TaskLog { ID = Guid.NewGuid(), TaskName = name, Success = success, Result = result, CreateTime = DateTime.Now }
                         : new TaskJobLog { JobName = name, StartTime = DateTime.Now, Success = success, Result = result });
        await db.SaveChangesAsync();
        return success ? "" : result;
    }
}
