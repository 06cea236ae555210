/*
 * Create, read, update and delete for product comments through the BaseService helpers, with a
 * newest-first page list filtered by product.
 */
namespace Valrelio.Application;

/// <summary>产品评论</summary>
public class CommentService : BaseService
{
    public PageResult<Comment> GetList(CommentQuery query) =>
        Db.Set<Comment>().Where(c => query.ProductID == null || c.ProductID == query.ProductID).OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public Comment GetComment(Guid? commentID) => Get<Comment>(commentID);
    /// <summary>
    /// The cast assumes a Guid key; an empty ID is replaced by a new Guid inside Save.
    /// </summary>
    public Guid? SaveComment(Comment model) => (Guid)Save(model);
    public string DeleteComment(Guid? commentID) => Delete<Comment>(commentID);

    public string BatchDeleteComment(Guid?[] ids) => DeleteAll<Comment>(ids);
}
