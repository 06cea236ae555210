using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>操作日志（OptSignature 写入）</summary>
public class OperationLog
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string OptName { get; set; }
    public string Path { get; set; }
    public string Arguments { get; set; }
    public DateTime CreateTime { get; set; }
}

public class OperationLogQuery : PageQuery
{
    public string OptName { get; set; }
    public string UserName { get; set; }
}

/// <summary>异常日志（ExLogger 写入）</summary>
public class ExceptionLog
{
    [Key] public Guid ID { get; set; }
    public string Message { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ExceptionLogQuery : PageQuery
{
    public string Message { get; set; }
}

/// <summary>客户端异常日志（前台写入）</summary>
public class ClientSideErrorLog
{
    [Key] public Guid ID { get; set; }
    public string Url { get; set; }
    public string Message { get; set; }
    public string UserAgent { get; set; }
    public string IP { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ClientSideErrorLogQueryViewModel : PageQuery
{
    public string Message { get; set; }
}
