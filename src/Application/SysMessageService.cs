/*
 * Lists, reads, saves and deletes system messages; the list filters by title substring and shows
 * the newest first.
 */
namespace Valrelio.Application;

/// <summary>系统消息</summary>
public class SysMessageService : BaseService
{
    public PageResult<SysMessage> GetPageList(MessageQuery query) =>
        Db.Set<SysMessage>().Where(m => string.IsNullOrEmpty(query.Title) || m.Title.Contains(query.Title)).OrderByDescending(m => m.CreateTime).ToPageResult(query);

    public SysMessage GetSysMessage(Guid? id) => Get<SysMessage>(id);
    public Guid? SaveSysMessage(SysMessage model) => (Guid)Save(model);

    /// <summary>删除消息及关联的批量问候消息</summary>
    public string DeleteSysMessage(Guid? id)
    {
        // The greeting messages linked to this message are handled before the message itself is
        // deleted.
        Replace<GreetingMessage>(g => g.SysMessageID == id, []);
        return Delete<SysMessage>(id);
    }
}
