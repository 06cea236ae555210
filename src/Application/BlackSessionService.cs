/*
 * Manages session blacklist entries with the BaseService helpers. The page list matches SessionID
 * exactly, not by substring, and orders newest first.
 */
namespace Valrelio.Application;

/// <summary>会话黑名单</summary>
public class BlackSessionService : BaseService
{
    public PageResult<BlackSession> GetPageList(BlackSessionQuery query) =>
        Db.Set<BlackSession>().Where(b => string.IsNullOrEmpty(query.SessionID) || b.SessionID == query.SessionID).OrderByDescending(b => b.CreateTime).ToPageResult(query);

    public BlackSession GetBlackSession(Guid? id) => Get<BlackSession>(id);

    /// <summary>
    /// An unknown id creates a new entry from the input.
    /// </summary>
    public string SaveBlackSession(Guid? id, BlackSessionInputDto model) => Saved(Map(model, Get<BlackSession>(id) ?? new BlackSession()));

    public string DeleteBlackSession(Guid? id) => Delete<BlackSession>(id);
}
