namespace Valrelio.Application;

/// <summary>日志服务</summary>
public class LogService : BaseService
{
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
}
