/*
 * Defines the log and traffic tables: operation, exception, client error, trace, task, job, sync
 * and business-operation logs. It also covers bad requests, blacklisted sessions, crawler IPs,
 * access and verification records, IP and user-agent libraries, referrer and product-view records,
 * chat messages, email subscriptions and feedback. Every entity here uses a Guid key and a
 * CreateTime stamp, except TaskJobLog, which has an int key and StartTime, and BadRequestInfo,
 * which has an int key. The query classes extend PageQuery, while ChatMsgPageDto carries only a
 * page Index.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>操作日志（OptSignature 写入）</summary>
public class OperationLog
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string OptName { get; set; }
    public string Path { get; set; }
    /// <summary>
    /// OptName and Path name the operation and the request path; Arguments keeps its input as one
    /// string.
    /// </summary>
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
    /// <summary>
    /// Only a message and a time are kept; this class has no stack or source field.
    /// </summary>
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
    /// <summary>
    /// IP is stored as text, as on the other traffic records here.
    /// </summary>
    public string IP { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ClientSideErrorLogQueryViewModel : PageQuery
{
    public string Message { get; set; }
}

/// <summary>前台写入的请求跟踪日志</summary>
public class TraceLog
{
    [Key] public Guid ID { get; set; }
    public string Url { get; set; }
    public string Message { get; set; }
    public DateTime CreateTime { get; set; }
}

public class TraceLogQuery : PageQuery { public string Url { get; set; } }

/// <summary>系统任务（SysTask）每次运行的日志</summary>
public class TaskLog
{
    [Key] public Guid ID { get; set; }
    public string TaskName { get; set; }
    public bool Success { get; set; }
    /// <summary>
    /// Result is free text next to the Success flag.
    /// </summary>
    public string Result { get; set; }
    public DateTime CreateTime { get; set; }
}

public class TaskLogQuery : PageQuery { public string TaskName { get; set; } }

/// <summary>任务作业（TaskJob）每次运行的日志</summary>
public class TaskJobLog
{
    /// <summary>
    /// Int key, unlike the Guid key on TaskLog.
    /// </summary>
    [Key] public int ID { get; set; }
    public string JobName { get; set; }
    public DateTime StartTime { get; set; }
    public bool Success { get; set; }
    public string Result { get; set; }
}

/// <summary>
/// List shape without Result; TaskJobLogDto adds Result back for a single entry.
/// </summary>
public class TaskJobLogListItemDto
{
    public int ID { get; set; }
    public string JobName { get; set; }
    public DateTime StartTime { get; set; }
    public bool Success { get; set; }
}

public class TaskJobLogDto : TaskJobLogListItemDto { public string Result { get; set; } }
/// <summary>
/// Success is a nullable bool, which gives this filter three states.
/// </summary>
public class TaskJobLogQueryParam : PageQuery { public string JobName { get; set; } public bool? Success { get; set; } }

/// <summary>DataSync 接收前台消息队列数据时写入的同步日志</summary>
public class DataSyncLog
{
    [Key] public Guid ID { get; set; }
    public string DataType { get; set; }
    public string Content { get; set; }
    public bool Success { get; set; }
    public string Message { get; set; }
    public DateTime CreateTime { get; set; }
}

public class DataSyncLogDto : DataSyncLog { }
public class DataSyncLogQueryParam : PageQuery { public string DataType { get; set; } public bool? Success { get; set; } }

/// <summary>单据的业务操作日志（客户、询价、订单等状态变化）</summary>
public class BusinessOperationLog
{
    [Key] public Guid ID { get; set; }
    public string Module { get; set; }
    /// <summary>
    /// BusinessID is optional, so an entry can name a Module without pointing to one record.
    /// </summary>
    public Guid? BusinessID { get; set; }
    public string Content { get; set; }
    public string UserName { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Despite the Dto name, this is a paged query over these logs.
/// </summary>
public class BusinessOperationLogDto : PageQuery { public string Module { get; set; } public Guid? BusinessID { get; set; } }

public class BadRequestInfo
{
    [Key] public int ID { get; set; }
    public string Url { get; set; }
    public string IP { get; set; }
    public string Message { get; set; }
    public DateTime CreateTime { get; set; }
}

public class BadRequestInfoQuery : PageQuery { public string Url { get; set; } }

public class BlackSession
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// SessionID is a plain string, not tied to a key in this model.
    /// </summary>
    public string SessionID { get; set; }
    public string Reason { get; set; }
    public DateTime CreateTime { get; set; }
}

public class BlackSessionInputDto { public string SessionID { get; set; } public string Reason { get; set; } }
public class BlackSessionQuery : PageQuery { public string SessionID { get; set; } }

/// <summary>爬虫 IP；CrawlerType 1 为黑名单，2 为白名单</summary>
public class Crawler
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// Nothing here makes IP unique, so one IP could appear on both lists.
    /// </summary>
    public string IP { get; set; }
    public string Name { get; set; }
    public int CrawlerType { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>SetCrawlerType 中 CrawlerType 为 0 表示移除该 IP</summary>
public class CrawlerInputDto { public string IP { get; set; } public string Name { get; set; } public int CrawlerType { get; set; } }
/// <summary>
/// CrawlerType is nullable here, so the query can leave the list type unset.
/// </summary>
public class CrawlerQuery : PageQuery { public string IP { get; set; } public int? CrawlerType { get; set; } }

/// <summary>前台写入的访问记录</summary>
public class AccessRecord
{
    [Key] public Guid ID { get; set; }
    public string IP { get; set; }
    public string Url { get; set; }
    public string UserAgent { get; set; }
    public DateTime CreateTime { get; set; }
}

public class AccessRecordOutputDto : AccessRecord { }
public class AccessRecordQuery : PageQuery { public string IP { get; set; } }

/// <summary>前台写入的访问验证记录（要求验证的 IP）</summary>
public class AccessIdentify
{
    [Key] public Guid ID { get; set; }
    public string IP { get; set; }
    public string Url { get; set; }
    public DateTime CreateTime { get; set; }
}

public class AccessIdentifyOutputDto : AccessIdentify { }
public class AccessIdentifyQuery : PageQuery { public string IP { get; set; } }

/// <summary>
/// Output only, with no key: an IP with its Count and LastTime.
/// </summary>
public class AccessStatisticsOutputDto { public string IP { get; set; } public int Count { get; set; } public DateTime LastTime { get; set; } }
public class AccessStatisticsQuery : PageQuery { public string IP { get; set; } }
/// <summary>
/// Output only, with no key: a Segment string and its Count.
/// </summary>
public class IPSegmentStatistics { public string Segment { get; set; } public int Count { get; set; } }
public class IPSegmentStatisticsQuery : PageQuery { public string Segment { get; set; } }

public class IPUALib
{
    [Key] public Guid ID { get; set; }
    public string IP { get; set; }
    public string UserAgent { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

public class IPUALibQuery : PageQuery { public string IP { get; set; } }

public class UserAgent
{
    [Key] public Guid ID { get; set; }
    public string Agent { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

public class UserAgentQuery : PageQuery { public string Agent { get; set; } }

/// <summary>
/// 前台写入的流量来源记录：来源页、落地页，生成单据时写入单据 ID 和类型。
/// Source（来源站点）和 IsAdvertise（落地页带广告点击参数）由 CompleReferrerRecord 补全。
/// </summary>
public class ReferrerRecord
{
    [Key] public Guid ID { get; set; }
    public string IP { get; set; }
    public string Referrer { get; set; }
    public string LandingUrl { get; set; }
    public string Source { get; set; }
    /// <summary>
    /// Nullable, so a record that has not yet been completed holds no value rather than false.
    /// </summary>
    public bool? IsAdvertise { get; set; }
    /// <summary>
    /// DocumentID is null until a document is linked, but DocumentType is a plain int and reads 0
    /// until set.
    /// </summary>
    public Guid? DocumentID { get; set; }
    public int DocumentType { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ReferrerRecordQuery : PageQuery { public string Source { get; set; } }
/// <summary>
/// AdvertiseReferrerRecordDto and ReferrerRecordDetai add nothing to ReferrerRecord.
/// </summary>
public class AdvertiseReferrerRecordDto : ReferrerRecord { }
public class AdvertiseReferrerRecordQuery : PageQuery { public string Source { get; set; } }
public class ReferrerRecordDetai : ReferrerRecord { }

/// <summary>前台写入的产品浏览记录</summary>
public class ViewedProduct
{
    [Key] public Guid ID { get; set; }
    public int ProductID { get; set; }
    /// <summary>
    /// Both IDs are kept: the service lists these rows by PartNo substring and deletes them by
    /// ProductID.
    /// </summary>
    public string PartNo { get; set; }
    public string IP { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ViewedProductQuery : PageQuery { public string PartNo { get; set; } }

/// <summary>访客在线咨询消息</summary>
public class ChatMessage
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// VisitorID is a string, not a Guid, unlike most IDs here.
    /// </summary>
    public string VisitorID { get; set; }
    public string Content { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Pairs messages with an unread count; the list starts null.
/// </summary>
public class ChutMessageModel { public List<ChatMessage> Messages { get; set; } public int UnreadCount { get; set; } }
/// <summary>
/// Index defaults to 1 when not set.
/// </summary>
public class ChatMsgPageDto { public int Index { get; set; } = 1; }
/// <summary>
/// Ids starts null, so an empty request carries no list.
/// </summary>
public class ChatMsgReadDto { public List<Guid> Ids { get; set; } }

public class MessageSubscription
{
    [Key] public Guid ID { get; set; }
    public string Email { get; set; }
    public DateTime CreateTime { get; set; }
}

public class MessageSubscriptionListItemDto : MessageSubscription { }
public class MessageSubscriptionListPageQueryViewModel : PageQuery { public string Email { get; set; } }

/// <summary>前台提交的反馈</summary>
public class Feedback
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Content { get; set; }
    public bool Replied { get; set; }
    /// <summary>
    /// ReplyContent sits on the same row as the feedback; Replied is its own flag and is not
    /// derived from ReplyContent.
    /// </summary>
    public string ReplyContent { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Replied is nullable, which gives the filter three states.
/// </summary>
public class FeedbackQuery : PageQuery { public bool? Replied { get; set; } }
/// <summary>
/// FeedbackID is nullable, so a reply request may arrive without one.
/// </summary>
public class FeedbackReplyInputDto { public Guid? FeedbackID { get; set; } public string Content { get; set; } }
