/*
 * Entities for two scheduled-job tables, SysTask with a TaskStatus enum and TaskJob with a bool
 * flag, plus the query and DTO classes used to page and toggle them.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>
/// Explicit 0 and 1 keep stored values fixed even if the members are reordered.
/// </summary>
public enum TaskStatus { Disabled = 0, Enabled = 1 }

/// <summary>系统任务（旧版任务）：按 Cron 定时 GET 调用 Url，每次运行写 TaskLog</summary>
public class SysTask
{
    [Key] public Guid ID { get; set; }
    public string TaskName { get; set; }
    public string Cron { get; set; }
    public string Url { get; set; }
    public TaskStatus Status { get; set; }
    public DateTime CreateTime { get; set; }
}

public class TaskQuery : PageQuery { public string TaskName { get; set; } }

/// <summary>任务作业：按 Cron 定时 GET 调用 Url，每次运行写 TaskJobLog；Name 唯一</summary>
public class TaskJob
{
    [Key] public int ID { get; set; }
    public string Name { get; set; }
    public string Cron { get; set; }
    public string Url { get; set; }
    public bool IsEnable { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Both DTOs inherit every TaskJob column and add none.
/// </summary>
public class TaskJobDto : TaskJob { }
public class TaskJobListItemDto : TaskJob { }
public class TaskJobQueryParam : PageQuery { public string Name { get; set; } public bool? IsEnable { get; set; } }
/// <summary>
/// Names the job to toggle by its Name, not its ID.
/// </summary>
public class TaskJobEnableViewModel { public string TaskJobName { get; set; } public bool IsEnable { get; set; } }
