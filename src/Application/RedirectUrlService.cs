/*
 * Keeps URL redirects. It pages them by a FromUrl substring, newest first, reads, saves or deletes
 * one by Guid id, and imports them from a spreadsheet.
 */
namespace Valrelio.Application;

/// <summary>链接重定向</summary>
public class RedirectUrlService : BaseService
{
    public PageResult<RedirectUrl> GetRedirectUrlPageList(RedirectUrlQuery query) =>
        Db.Set<RedirectUrl>().Where(r => string.IsNullOrEmpty(query.FromUrl) || r.FromUrl.Contains(query.FromUrl)).OrderByDescending(r => r.CreateTime).ToPageResult(query);

    public RedirectUrl GetRedirectUrl(Guid? id) => Get<RedirectUrl>(id);

    public string SaveRedirectUrl(RedirectUrl model) => Saved(model);

    public string DeleteRedirectUrl(Guid? id) => Delete<RedirectUrl>(id);

    /// <summary>导入上传表格（列 FromUrl、ToUrl、StatusCode）；返回缺少地址的行号</summary>
    public string BatchImportRedirectUrl() =>
        Import<RedirectUrl>(row => !string.IsNullOrWhiteSpace(row.FromUrl) && !string.IsNullOrWhiteSpace(row.ToUrl) && Save(row) != null, "缺少地址");
}
