/*
 * Manages articles and the rows that hang off them: FAQs, linked products, product columns, tag
 * relations, comments and XML export files, all through BaseService helpers on the shared Db
 * context. SaveArticle, DeleteArticle and CopyArticle keep those child rows in step with the
 * article, and Update wraps the single-field edits. GenerateArticleXml writes published articles
 * to a file under /res/article/xml and records it as an ArticleXmlFile row, which DelArticleXml
 * later removes together with the file.
 */
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Microsoft.EntityFrameworkCore;
using RAZR.Util;

namespace Valrelio.Application;

/// <summary>文章及其问答、产品、专题栏目、标签、评论和 XML 文件</summary>
public class ArticleService : BaseService
{
    public PageResult<Article> GetArticlePageList(ArticleQuery query)
    {
        // This is only a query definition, and it narrows the results only when TagID is set.
        var tagged = Db.Set<ArticleTagRelation>().Where(r => r.TagID == query.TagID).Select(r => r.ArticleID);
        return Db.Set<Article>().Where(a => (string.IsNullOrEmpty(query.Title) || a.Title.Contains(query.Title)) && (query.State == null || a.State == query.State) && (query.TagID == null || tagged.Contains(a.ID)))
            .OrderByDescending(a => a.CreateTime).ToPageResult(query);
    }

    public async Task<ArticleEx> GetArticle(Guid? articleID)
    {
        // Returns null for a missing or empty id. Each child collection is loaded by its own
        // query, and FAQs and columns come ordered by Sort.
        if (Get<Article>(articleID) is not { } article) return null;
        var tagIds = Db.Set<ArticleTagRelation>().Where(r => r.ArticleID == article.ID).Select(r => r.TagID);
        return Map(article, new ArticleEx
        {
            FAQs = Db.Set<ArticleFAQ>().Where(f => f.ArticleID == article.ID).OrderBy(f => f.Sort).ToList(),
            Products = Db.Set<ArticleProduct>().Where(p => p.ArticleID == article.ID).ToList(),
            Columns = Db.Set<ArticleProductColumn>().Where(c => c.ArticleID == article.ID).OrderBy(c => c.Sort).ToList(),
            Tags = Db.Set<ArticleTag>().Where(t => tagIds.Contains(t.ID)).ToList(),
            Author = Get<ArticleAuthor>(article.AuthorID)
        });
    }

    /// <summary>保存文章及其标签，返回文章 ID</summary>
    public Guid? SaveArticle(ArticleDto model)
    {
        // Save returns the key as object, and the cast assumes a Guid key. A new article gets its
        // Guid inside Save, which is why the tag rows are written only after it.
        var id = (Guid)Save(Map(model, Get<Article>(model.ID) ?? new Article()));
        // The tag set is replaced as a whole: every old relation of the article is removed, then
        // one row is added per TagIds entry.
        Replace<ArticleTagRelation>(r => r.ArticleID == id, model.TagIds.Select(t => new ArticleTagRelation { ArticleID = id, TagID = t }));
        return id;
    }

    /// <summary>按上传表格的 Title 列把文章标为精选；返回未匹配的行号</summary>
    public string UploadHandPickArticles() => Import<Article>(row =>
    {
        // Every article with exactly that title is flagged, so duplicate titles all become
        // hand-picked. A row is reported as unmatched only when no title matches.
        var articles = Db.Set<Article>().Where(a => a.Title == row.Title).ToList();
        articles.ForEach(a => a.IsHandPick = true);
        Db.SaveChanges();
        return articles.Count > 0;
    }, "未找到文章");

    /// <summary>复制为新的草稿，连同问答、专题栏目和关联产品</summary>
    public string CopyArticle(Guid? articleID)
    {
        if (Get<Article>(articleID) is not { } source) return "文章不存在";
        // Map also copies the source ID, so ID, State (0), CreateTime and Title must be
        // overwritten before the copy is added.
        var copy = Map(source, new Article());
        (copy.ID, copy.State, copy.CreateTime, copy.Title) = (Guid.NewGuid(), 0, DateTime.Now, source.Title + " - 副本");
        Db.Add(copy);
        foreach (var faq in Db.Set<ArticleFAQ>().AsNoTracking().Where(f => f.ArticleID == source.ID).ToList()) Db.Add(Copy(faq, copy.ID));
        // Copied columns are keyed by their old ID so that each copied product can be pointed at
        // the matching new column.
        var columns = Db.Set<ArticleProductColumn>().AsNoTracking().Where(c => c.ArticleID == source.ID).ToList().ToDictionary(c => c.ID, c => Copy(c, copy.ID));
        Db.AddRange(columns.Values);
        // This save must run before the products are copied, because the copied columns receive
        // their new database IDs only here.
        Db.SaveChanges();
        // A product without a column keeps ColumnID null. Otherwise it takes the new ID of the
        // copied column: old column 5 copied as 12 gives ColumnID 12.
        foreach (var product in Db.Set<ArticleProduct>().AsNoTracking().Where(p => p.ArticleID == source.ID).ToList())
            Db.Add(Copy(product, copy.ID)).Entity.ColumnID = product.ColumnID is int c ? columns[c].ID : null;
        Db.SaveChanges();
        return "";
    }

    /// <summary>子行的副本：新的自增 ID，挂到另一篇文章</summary>
    static T Copy<T>(T row, Guid articleID) where T : new()
    {
        var copy = Map(row, new T());
        // Setting ID to 0 makes the row count as new, so the database assigns its key. T must have
        // an int ID and a Guid ArticleID property.
        typeof(T).GetProperty("ID").SetValue(copy, 0);
        typeof(T).GetProperty("ArticleID").SetValue(copy, articleID);
        return copy;
    }

    public string SetArticleProduct(ArticleProductInputDto result)
    {
        // Only products not yet linked are added, so repeated calls create no duplicate links.
        // Except also drops repeats within ProductIds, and existing links keep their ColumnID.
        var linked = Db.Set<ArticleProduct>().Where(p => p.ArticleID == result.ArticleID).Select(p => p.ProductID).ToList();
        Db.AddRange(result.ProductIds.Except(linked).Select(p => new ArticleProduct { ArticleID = result.ArticleID, ColumnID = result.ColumnID, ProductID = p }));
        Db.SaveChanges();
        return "";
    }

    public string SaveArticleFAQ(ArticleFAQ dto) => Saved(dto);

    public string DeleteArticleFAQ(int? id) => Delete<ArticleFAQ>(id);

    public string SaveProductColumn(ProductColumnInputDto dto) => Saved(Map(dto, Get<ArticleProductColumn>(dto.ID) ?? new ArticleProductColumn()));

    public string DeleteProductColumn(int? id) => Delete<ArticleProductColumn>(id);

    /// <summary>删除文章及其问答、关联产品、专题栏目和标签</summary>
    public string DeleteArticle(Guid? articleID)
    {
        // Each Replace saves on its own before the article is deleted. For a missing article the
        // children are still cleared and the not-found message is returned.
        Replace<ArticleFAQ>(f => f.ArticleID == articleID, []);
        Replace<ArticleProduct>(p => p.ArticleID == articleID, []);
        Replace<ArticleProductColumn>(c => c.ArticleID == articleID, []);
        Replace<ArticleTagRelation>(r => r.ArticleID == articleID, []);
        return Delete<Article>(articleID);
    }

    public string DeleteArticleProduct(int id) => Delete<ArticleProduct>(id);

    public string RemoveArticleAuthor(Guid? articleID) => Update(articleID, a => a.AuthorID = null);

    /// <summary>去掉正文中所有链接，保留链接文字</summary>
    public string RemoveArticleAllUrl(Guid? articleID) =>
        Update(articleID, a => a.Content = Regex.Replace(a.Content ?? "", @"<a\b[^>]*>(.*?)</a>", "$1", RegexOptions.IgnoreCase | RegexOptions.Singleline));

    /// <summary>
    /// Shared by the single-field edits: it loads the article, applies change to the tracked entity
    /// and saves. It returns "" or the not-found message.
    /// </summary>
    string Update(Guid? articleID, Action<Article> change)
    {
        if (Get<Article>(articleID) is not { } article) return "文章不存在";
        change(article);
        Db.SaveChanges();
        return "";
    }

    public List<ArticleTag> GetArticleTagList() => Db.Set<ArticleTag>().OrderBy(t => t.TagName).ToList();

    public PageResult<ArticleComments> GetArticleCommentsPageList(ArticleCommentsQuery query) =>
        Db.Set<ArticleComments>().Where(c => query.ArticleID == null || c.ArticleID == query.ArticleID).OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public ArticleComments GetArticleCommentsDetail(int? id) => Get<ArticleComments>(id);

    public string SaveArticleComments(ArticleComments model) => Saved(model);

    public string DelArticleComments(int id) => Delete<ArticleComments>(id);

    /// <summary>把已发布文章（标题、URL、时间）写成 XML 文件并记录</summary>
    public async Task<string> GenerateArticleXml()
    {
        // The yyyyMMddHHmmssfff timestamp gives each export its own file name unless two exports
        // run in the same millisecond.
        var url = $"/res/article/xml/{DateTime.Now:yyyyMMddHHmmssfff}.xml";
        // Only State 1 articles are written, newest first. AsEnumerable moves element building
        // into memory, so the formatted CreateTime string is produced in .NET.
        new XElement("articles", Db.Set<Article>().Where(a => a.State == 1).OrderByDescending(a => a.CreateTime).AsEnumerable()
            .Select(a => new XElement("article", new XElement("title", a.Title), new XElement("url", a.Url), new XElement("time", a.CreateTime.ToString("yyyy-MM-dd HH:mm:ss"))))).Save(CommonUtils.GetMapPath(url));
        // Url keeps the site-relative path that DelArticleXml later maps back to disk.
        Save(new ArticleXmlFile { FileName = Path.GetFileName(url), Url = url });
        return "";
    }

    public async Task<List<ArticleXmlFile>> GetArticleXmlList() => Db.Set<ArticleXmlFile>().OrderByDescending(f => f.CreateTime).ToList();

    public async Task<string> DelArticleXml(int? id)
    {
        // The file is deleted only when the row exists; for a missing id, Delete then returns the
        // not-found message.
        if (Get<ArticleXmlFile>(id) is { } file) File.Delete(CommonUtils.GetMapPath(file.Url));
        return Delete<ArticleXmlFile>(id);
    }
}
