namespace Valrelio.Application;

/// <summary>链接重定向</summary>
public class RedirectUrlService : BaseService
{
    public PageResult<RedirectUrl> GetRedirectUrlPageList(RedirectUrlQuery query) =>
        Db.Set<RedirectUrl>().Where(r => string.IsNullOrEmpty(query.FromUrl) || r.FromUrl.Contains(query.FromUrl)).OrderByDescending(r => r.CreateTime).ToPageResult(query);

    public RedirectUrl GetRedirectUrl(Guid? id) => Get<RedirectUrl>(id);

    public string SaveRedirectUrl(RedirectUrl model)
    {
        Save(model);
        return "";
    }

    public string DeleteRedirectUrl(Guid? id) => Delete<RedirectUrl>(id);

    /// <summary>导入上传表格（列 FromUrl、ToUrl、StatusCode）；返回缺少地址的行号</summary>
    public string BatchImportRedirectUrl()
    {
        var rows = ReadSheet<RedirectUrl>();
        var bad = rows.Select((r, i) => (r, line: i + 2)).Where(x => string.IsNullOrWhiteSpace(x.r.FromUrl) || string.IsNullOrWhiteSpace(x.r.ToUrl)).Select(x => x.line).ToList();
        foreach (var row in rows.Where(r => !string.IsNullOrWhiteSpace(r.FromUrl) && !string.IsNullOrWhiteSpace(r.ToUrl))) Save(row);
        return bad.Count == 0 ? "" : $"第 {string.Join(",", bad)} 行缺少地址";
    }
}
