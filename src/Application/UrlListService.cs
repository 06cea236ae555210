/*
 * Base for URL list services over any entity with an integer ID and a Url; subclasses expose its
 * protected members under their own names. SaveUrl returns an existing row's ID on an exact match,
 * so a URL repeated in an import does not add rows. Imported URLs are trimmed first.
 */
namespace Valrelio.Application;

/// <summary>URL 列表（提交 Bing、Google 的 URL，屏蔽价格、库存的链接共用）；同一 URL 只存一次</summary>
public abstract class UrlListService<T> : BaseService where T : class, IUrlRecord, new()
{
    /// <summary>
    /// Newest first by ID; an empty url keeps all rows.
    /// </summary>
    protected PageResult<T> GetPageList(PageQuery query, string url) =>
        Db.Set<T>().Where(u => string.IsNullOrEmpty(url) || u.Url.Contains(url)).OrderByDescending(u => u.ID).ToPageResult(query);

    /// <summary>保存 URL，返回其 ID（已存在时返回原有的 ID）</summary>
    public int? SaveUrl(string url) => Db.Set<T>().FirstOrDefault(u => u.Url == url)?.ID ?? (int)Save(new T { Url = url });

    /// <summary>添加链接，已存在时返回提示</summary>
    protected string AddUrl(string url) => Db.Set<T>().Any(u => u.Url == url) ? "该链接已存在" : SaveUrl(url) > 0 ? "" : "保存失败";

    public string DeleteUrl(int? id) => Delete<T>(id);

    /// <summary>导入上传表格（列 Url）；返回空地址的行号</summary>
    public string BatchUploadUrl() => Import<T>(row => !string.IsNullOrWhiteSpace(row.Url) && SaveUrl(row.Url.Trim()) != null, "缺少地址");

    /// <summary>
    /// Takes a non-generic sequence so callers can pass int?[] or other ID arrays.
    /// </summary>
    public string DelUrls(System.Collections.IEnumerable ids) => DeleteAll<T>(ids);
}
