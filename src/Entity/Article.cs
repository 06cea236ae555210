/*
 * Defines articles and the rows linked to them by ArticleID: FAQs, tag relations, related products
 * optionally grouped into columns, and comments. It also holds authors, stand-alone XML file
 * records, product comments, query filters and input shapes. ArticleEx carries an article together
 * with its related rows.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>文章；State 0 为草稿，1 为已发布</summary>
public class Article
{
    [Key] public Guid ID { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }
    public string Summary { get; set; }
    public string Content { get; set; }
    public string Cover { get; set; }
    public int State { get; set; }
    public bool IsHandPick { get; set; }
    /// <summary>
    /// Holds an ArticleAuthor ID when set; null leaves the article without an author.
    /// </summary>
    public Guid? AuthorID { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// TagIds starts empty and holds int IDs of the same type as ArticleTag.ID.
/// </summary>
public class ArticleDto : Article { public List<int> TagIds { get; set; } = new(); }

/// <summary>
/// None of these lists is initialised, so each stays null until assigned.
/// </summary>
public class ArticleEx : Article
{
    public List<ArticleFAQ> FAQs { get; set; }
    public List<ArticleProduct> Products { get; set; }
    public List<ArticleProductColumn> Columns { get; set; }
    public List<ArticleTag> Tags { get; set; }
    public ArticleAuthor Author { get; set; }
}

public class ArticleQuery : PageQuery
{
    public string Title { get; set; }
    public int? TagID { get; set; }
    public int? State { get; set; }
}

public class ArticleFAQ
{
    [Key] public int ID { get; set; }
    public Guid ArticleID { get; set; }
    public string Question { get; set; }
    public string Answer { get; set; }
    public int Sort { get; set; }
}

public class ArticleTag { [Key] public int ID { get; set; } public string TagName { get; set; } }
/// <summary>
/// Join row between a Guid-keyed Article and an int-keyed ArticleTag; nothing here stops the same
/// pair from being stored twice.
/// </summary>
public class ArticleTagRelation { [Key] public int ID { get; set; } public Guid ArticleID { get; set; } public int TagID { get; set; } }

/// <summary>文章关联的产品，可归入文章的专题产品栏目</summary>
public class ArticleProduct
{
    [Key] public int ID { get; set; }
    public Guid ArticleID { get; set; }
    /// <summary>
    /// Null leaves the product outside any column; otherwise it names an ArticleProductColumn by
    /// its int ID.
    /// </summary>
    public int? ColumnID { get; set; }
    public int ProductID { get; set; }
}

/// <summary>文章的专题产品栏目</summary>
public class ArticleProductColumn
{
    [Key] public int ID { get; set; }
    public Guid ArticleID { get; set; }
    public string ColumnName { get; set; }
    public int Sort { get; set; }
}

/// <summary>
/// One ColumnID applies to every product in ProductIds; ProductIds starts empty.
/// </summary>
public class ArticleProductInputDto { public Guid ArticleID { get; set; } public int? ColumnID { get; set; } public List<int> ProductIds { get; set; } = new(); }
public class ProductColumnInputDto { public int ID { get; set; } public Guid ArticleID { get; set; } public string ColumnName { get; set; } public int Sort { get; set; } }

public class ArticleComments
{
    [Key] public int ID { get; set; }
    public Guid ArticleID { get; set; }
    public string UserName { get; set; }
    public string Content { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// ArticleID is optional here, unlike on ArticleComments itself.
/// </summary>
public class ArticleCommentsQuery : PageQuery { public Guid? ArticleID { get; set; } }

/// <summary>
/// Carries no ArticleID, so these file records are not tied to a single article.
/// </summary>
public class ArticleXmlFile
{
    [Key] public int ID { get; set; }
    public string FileName { get; set; }
    public string Url { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ArticleAuthor
{
    [Key] public Guid ID { get; set; }
    public string Name { get; set; }
    public string Avatar { get; set; }
    public string Intro { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ArticleAuthorQuery : PageQuery { public string Name { get; set; } }
/// <summary>
/// Has no ID or CreateTime; those belong to the ArticleAuthor row.
/// </summary>
public class ArticleAuthoreInputDto { public string Name { get; set; } public string Avatar { get; set; } public string Intro { get; set; } }

/// <summary>产品评论</summary>
public class Comment
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// Product comments use an int ProductID, while their own key is a Guid.
    /// </summary>
    public int ProductID { get; set; }
    public string UserName { get; set; }
    public string Content { get; set; }
    /// <summary>
    /// This class enforces no range on Rating.
    /// </summary>
    public int Rating { get; set; }
    public DateTime CreateTime { get; set; }
}

public class CommentQuery : PageQuery { public int? ProductID { get; set; } }

/// <summary>上传结果；失败时 Message 说明原因</summary>
public class UploadResult
{
    public string Url { get; set; }
    public string FileName { get; set; }
    public string Message { get; set; }
}
