/*
 * Maintains sending mailboxes: a paged list filtered by address substring and ordered newest
 * first, plus get, save and delete by id.
 */
namespace Valrelio.Application;

/// <summary>发信邮箱服务</summary>
public class MailboxService : BaseService
{
    public PageResult<Mailbox> GetPageList(MailboxQuery query) =>
        Db.Set<Mailbox>().Where(m => string.IsNullOrEmpty(query.Address) || m.Address.Contains(query.Address)).OrderByDescending(m => m.CreateTime).ToPageResult(query);

    public Mailbox GetMailbox(Guid? id) => Get<Mailbox>(id);

    public string SaveMailbox(Mailbox model) => Saved(model);

    public string DeleteMailbox(Guid? id) => Delete<Mailbox>(id);
}
