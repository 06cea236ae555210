/*
 * Lists, reads, saves and deletes SEO keywords by integer ID; the list filters by keyword
 * substring and shows the newest first.
 */
namespace Valrelio.Application;

/// <summary>SEO 关键字</summary>
public class SEOkeywordService : BaseService
{
    public PageResult<SEOkeyword> GetSEOkeywordList(SEOkeywordQuery query) =>
        Db.Set<SEOkeyword>().Where(k => string.IsNullOrEmpty(query.Keyword) || k.Keyword.Contains(query.Keyword)).OrderByDescending(k => k.CreateTime).ToPageResult(query);

    public SEOkeyword GetSEOkeyword(int id) => Get<SEOkeyword>(id);
    public int? SaveSEOkeyword(SEOkeyword model) => (int)Save(model);
    public string DeleteSEOkeyword(int id) => Delete<SEOkeyword>(id);

    /// <summary>
    /// The whole ID array is passed to DeleteAll in one call.
    /// </summary>
    public string BatchDeleteSEOkeyword(int[] ids) => DeleteAll<SEOkeyword>(ids);
}
