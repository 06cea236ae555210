/*
 * Read-only access to recorded bad requests: a newest-first page list filtered by a URL substring,
 * and lookup of one record by its key.
 */
namespace Valrelio.Application;

/// <summary>前台记录的错误请求</summary>
public class BadRequestInfoService : BaseService
{
    public PageResult<BadRequestInfo> GetBadRequestInfoPageList(BadRequestInfoQuery query) =>
        Db.Set<BadRequestInfo>().Where(b => string.IsNullOrEmpty(query.Url) || b.Url.Contains(query.Url)).OrderByDescending(b => b.CreateTime).ToPageResult(query);

    public BadRequestInfo GetBadRequestInfo(int? id) => Get<BadRequestInfo>(id);
}
