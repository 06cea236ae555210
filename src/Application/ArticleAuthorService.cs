/*
 * Lists, pages, fetches, saves and deletes article authors through the BaseService helpers. The
 * page list filters by a name substring and orders newest first.
 */
namespace Valrelio.Application;

/// <summary>文章写手</summary>
public class ArticleAuthorService : BaseService
{
    public List<ArticleAuthor> GetArticleAuthoreList() => Db.Set<ArticleAuthor>().OrderBy(a => a.Name).ToList();

    public PageResult<ArticleAuthor> GetArticleAuthorePageList(ArticleAuthorQuery query) =>
        Db.Set<ArticleAuthor>().Where(a => string.IsNullOrEmpty(query.Name) || a.Name.Contains(query.Name)).OrderByDescending(a => a.CreateTime).ToPageResult(query);

    public ArticleAuthor GetArticleAuthore(Guid? id) => Get<ArticleAuthor>(id);

    /// <summary>
    /// When id matches no author, a new ArticleAuthor receives the mapped input and Save inserts
    /// it.
    /// </summary>
    public string SaveArticleAuthore(Guid? id, ArticleAuthoreInputDto model) => Saved(Map(model, Get<ArticleAuthor>(id) ?? new ArticleAuthor()));

    public string DeleteArticleAuthore(Guid? id) => Delete<ArticleAuthor>(id);
}
