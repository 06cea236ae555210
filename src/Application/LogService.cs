/*
 * Holds read queries over several log tables plus one writer for business operation logs. Each
 * list method applies optional filters, where a null or empty filter value turns that condition
 * off. It then orders rows newest first and pages them with ToPageResult. The task-job and
 * data-sync lists are also mapped to DTOs.
 */
namespace Valrelio.Application;

/// <summary>日志服务</summary>
public class LogService : BaseService
{
    /// <summary>
    /// OptName matches as a substring, but UserName must be equal.
    /// </summary>
    public PageResult<OperationLog> GetOptLogPageList(OperationLogQuery query) =>
        Db.Set<OperationLog>().Where(l => (string.IsNullOrEmpty(query.OptName) || l.OptName.Contains(query.OptName)) && (string.IsNullOrEmpty(query.UserName) || l.UserName == query.UserName))
            .OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public OperationLog GetOptLog(string id) => Get<OperationLog>(id);

    public PageResult<ExceptionLog> GetExLogPageList(ExceptionLogQuery query) =>
        Db.Set<ExceptionLog>().Where(l => string.IsNullOrEmpty(query.Message) || l.Message.Contains(query.Message)).OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public ExceptionLog GetExLog(string id) => Get<ExceptionLog>(id);

    public PageResult<ClientSideErrorLog> GetClientSideErrorLogListPage(ClientSideErrorLogQueryViewModel query) =>
        Db.Set<ClientSideErrorLog>().Where(l => string.IsNullOrEmpty(query.Message) || l.Message.Contains(query.Message)).OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public ClientSideErrorLog GetClientSideErrorLog(string id) => Get<ClientSideErrorLog>(id);

    public PageResult<TraceLog> GetTraceLogPageList(TraceLogQuery query) =>
        Db.Set<TraceLog>().Where(l => string.IsNullOrEmpty(query.Url) || l.Url.Contains(query.Url)).OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public TraceLog GetTraceLog(string id) => Get<TraceLog>(id);

    public PageResult<TaskLog> GetTaskLogPageList(TaskLogQuery query) =>
        Db.Set<TaskLog>().Where(l => string.IsNullOrEmpty(query.TaskName) || l.TaskName.Contains(query.TaskName)).OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public TaskLog GetTaskLog(Guid? id) => Get<TaskLog>(id);

    public PageResult<TaskJobLogListItemDto> GetTaskJobLogPageList(TaskJobLogQueryParam query) =>
        MapPage<TaskJobLog, TaskJobLogListItemDto>(Db.Set<TaskJobLog>().Where(l => (string.IsNullOrEmpty(query.JobName) || l.JobName == query.JobName) && (query.Success == null || l.Success == query.Success))
            .OrderByDescending(l => l.StartTime).ToPageResult(query));

    /// <summary>
    /// Returns null when no log has this id, rather than an empty DTO.
    /// </summary>
    public TaskJobLogDto GetTaskJobLogDetail(int id) => Get<TaskJobLog>(id) is { } log ? Map(log, new TaskJobLogDto()) : null;

    public PageResult<DataSyncLogDto> GetDataSyncLogPage(DataSyncLogQueryParam query) =>
        MapPage<DataSyncLog, DataSyncLogDto>(Db.Set<DataSyncLog>().Where(l => (string.IsNullOrEmpty(query.DataType) || l.DataType == query.DataType) && (query.Success == null || l.Success == query.Success))
            .OrderByDescending(l => l.CreateTime).ToPageResult(query));

    /// <summary>
    /// Module is compared exactly. A null BusinessID lists every record of the module.
    /// AddBusinessOperationLog takes the user name from the current admin, so it is null when
    /// nobody is signed in.
    /// </summary>
    public PageResult<BusinessOperationLog> GetBusinessOperationLog(BusinessOperationLogDto dto) =>
        Db.Set<BusinessOperationLog>().Where(l => (string.IsNullOrEmpty(dto.Module) || l.Module == dto.Module) && (dto.BusinessID == null || l.BusinessID == dto.BusinessID))
            .OrderByDescending(l => l.CreateTime).ToPageResult(dto);

    /// <summary>记录一条单据的业务操作日志（操作人为当前管理员）</summary>
    public void AddBusinessOperationLog(string module, Guid? businessID, string content) =>
        Save(new BusinessOperationLog { Module = module, BusinessID = businessID, Content = content, UserName = Authenticator.CurrentUser?.UserName });
}
