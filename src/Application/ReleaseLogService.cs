/*
 * Reads and writes release logs; both list methods build on Filter.
 */
namespace Valrelio.Application;

/// <summary>发布日志</summary>
public class ReleaseLogService : BaseService
{
    /// <summary>
    /// An empty or null Version applies no filter. Ordering by CreateTime descending puts the
    /// latest logs first, which the five-item list relies on.
    /// </summary>
    IQueryable<ReleaseLog> Filter(ReleaseLogQuery query) =>
        Db.Set<ReleaseLog>().Where(l => string.IsNullOrEmpty(query.Version) || l.Version.Contains(query.Version)).OrderByDescending(l => l.CreateTime);

    public PageResult<ReleaseLog> GetReleaseLogList(ReleaseLogQuery query) => Filter(query).ToPageResult(query);
    public ReleaseLog GetReleaseLog(Guid? versionid) => Get<ReleaseLog>(versionid);
    public Guid? SaveReleaseLog(ReleaseLog model) => (Guid)Save(model);
    public string DeleteReleaseLog(Guid? versionid) => Delete<ReleaseLog>(versionid);

    /// <summary>最新的五条发布记录</summary>
    public PageResult<ReleaseLog> GetNewReleaseLog(ReleaseLogQuery query) => Filter(query).Take(5).ToPageResult(new PageQuery { PageSize = 5 });
}
