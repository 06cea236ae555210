/*
 * Checks the SysTask and TaskJob APIs against the Quartz scheduler held by JobRunner. Saving
 * validates the cron text. Enabling puts a job in the scheduler, and disabling or deleting takes
 * it out. Runs are written to the trace log endpoints. SysTask entries are keyed "task:{ID}" and
 * TaskJob entries "job:{ID}". TaskJob is addressed by name when enabling, running and deleting.
 */
using Quartz;
using RAZR.DB;
using Valrelio.Application;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class TaskTests(ApiFixture api)
{
    /// <summary>
    /// Calls to Up succeed and calls to Down fail, as the run results below show.
    /// </summary>
    const string Up = "http://127.0.0.1:5100/", Down = "http://127.0.0.1:1/";

    /// <summary>
    /// Reads the scheduler the API uses, so a key is present only while the API keeps that job
    /// scheduled.
    /// </summary>
    static async Task<bool> Scheduled(string key) => await JobRunner.Scheduler.GetJobDetail(new JobKey(key)) != null;

    [Fact]
    public async Task System_tasks_run_on_their_cron_while_enabled()
    {
        // Free text is rejected. "* * * * * ?" fires every second.
        Assert.Equal("Cron 表达式无效", await api.Post<string>("api/SysTask/SaveTask", new { TaskName = "坏任务", Cron = "every minute", Url = Up }));
        Assert.Equal("", await api.Post<string>("api/SysTask/SaveTask", new { TaskName = "心跳任务", Cron = "* * * * * ?", Url = Up }));
        var task = Assert.Single((await api.Get<PageResult<SysTask>>("api/SysTask/GetTaskList?TaskName=心跳任务")).ResultList);
        // A saved task stays unscheduled until its status is set to Enabled.
        Assert.False(await Scheduled($"task:{task.ID}"));

        Assert.Equal("", await api.Get<string>($"api/SysTask/UpTaskStatus?taskId={task.ID}&status=Enabled"));
        Assert.Equal(Entity.TaskStatus.Enabled, (await api.Get<SysTask>($"api/SysTask/GetDetail?taskId={task.ID}")).Status);
        // Polls up to 30 times at 200 ms, about 6 seconds, for the first log entry before checking
        // that it succeeded.
        for (int i = 0; i < 30 && (await api.Get<PageResult<TaskLog>>("api/TraceLog/GetTaskLogPageList?TaskName=心跳任务")).TotalCount == 0; i++) await Task.Delay(200);
        Assert.True((await api.Get<PageResult<TaskLog>>("api/TraceLog/GetTaskLogPageList?TaskName=心跳任务")).ResultList[0].Success);

        Assert.Equal("", await api.Get<string>($"api/SysTask/UpTaskStatus?taskId={task.ID}&status=Disabled"));
        Assert.False(await Scheduled($"task:{task.ID}"));
        Assert.Equal("", await api.Delete($"api/SysTask/DeleteTask/{task.ID}"));
    }

    [Fact]
    public async Task Task_jobs_are_scheduled_run_now_and_logged()
    {
        // Hour 25 is outside 0–23, so the cron is rejected.
        Assert.Equal("Cron 表达式无效", await api.Post<string>("api/TaskJob/SaveTaskJob", new { Name = "同步汇率", Cron = "0 0 25 * * ?", Url = Up }));
        Assert.Equal("", await api.Post<string>("api/TaskJob/SaveTaskJob", new { Name = "同步汇率", Cron = "0 0 1 * * ?", Url = Up, IsEnable = true }));
        var job = Assert.Single((await api.Get<PageResult<TaskJobListItemDto>>("api/TaskJob/GetTaskJobList?Name=同步汇率")).ResultList);
        // Saving with IsEnable true schedules the job at once.
        Assert.True(await Scheduled($"job:{job.ID}"));
        Assert.Equal(Up, (await api.Get<TaskJobDto>($"api/TaskJob/GetTaskJobDetail?taskId={job.ID}")).Url);

        Assert.Equal("", await api.Post<string>("api/TaskJob/EnableTaskJob", new { TaskJobName = "同步汇率", IsEnable = false }));
        Assert.False(await Scheduled($"job:{job.ID}"));

        // Run-now works while the job is disabled and writes a successful log whose Result
        // contains State.
        Assert.Equal("", await api.Post<string>("api/TaskJob/RunTaskJob/同步汇率", null));
        Assert.Contains("State", (await api.Get<TaskJobLogDto>($"api/TraceLog/GetTaskJobLogDetail/{(await api.Get<PageResult<TaskJobLogListItemDto>>("api/TraceLog/GetTaskJobLogPageList?JobName=同步汇率&Success=true")).ResultList[0].ID}")).Result);
        await api.Post<string>("api/TaskJob/SaveTaskJob", new { job.ID, Name = "同步汇率", Cron = "0 0 1 * * ?", Url = Down });
        // Pointing the job at Down makes run-now return a message and log one failure.
        Assert.NotEqual("", await api.Post<string>("api/TaskJob/RunTaskJob/同步汇率", null));
        Assert.Single((await api.Get<PageResult<TaskJobLogListItemDto>>("api/TraceLog/GetTaskJobLogPageList?JobName=同步汇率&Success=false")).ResultList);

        // 启用后改名再删除：同一个调度随之停止，不再以旧名写日志
        await api.Post<string>("api/TaskJob/SaveTaskJob", new { job.ID, Name = "同步汇率", Cron = "* * * * * ?", Url = Up, IsEnable = true });
        // The rename keeps the same ID, so the every-second schedule continues under the same key;
        // deleting by the new name must stop it.
        await api.Post<string>("api/TaskJob/SaveTaskJob", new { job.ID, Name = "汇率任务", Cron = "* * * * * ?", Url = Up, IsEnable = true });
        Assert.Equal("", await api.Delete("api/TaskJob/DeleteTaskJob/汇率任务"));
        await Task.Delay(500);
        var logs = (await api.Get<PageResult<TaskJobLogListItemDto>>("api/TraceLog/GetTaskJobLogPageList?JobName=同步汇率")).TotalCount;
        // At one fire per second, two more seconds would add entries under the old name if the
        // schedule were still running.
        await Task.Delay(2000);
        Assert.Equal(logs, (await api.Get<PageResult<TaskJobLogListItemDto>>("api/TraceLog/GetTaskJobLogPageList?JobName=同步汇率")).TotalCount);
        Assert.Equal("任务不存在", await api.Post<string>("api/TaskJob/RunTaskJob/同步汇率", null));
    }
}
