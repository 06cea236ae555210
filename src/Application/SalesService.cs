/*
 * Keeps sales notices and a log of their content. Each save writes or updates the notice and adds
 * a log row, and the log list can be narrowed to one notice.
 */
namespace Valrelio.Application;

/// <summary>销售提醒及其记录</summary>
public class SalesService : BaseService
{
    /// <summary>保存提醒，并写一条提醒记录</summary>
    public async Task<string> SaveNotice(SaveNoticeDto dto)
    {
        var user = Authenticator.CurrentUser?.UserName;
        // An existing notice keeps its UserName; only a new one is stamped with the current user.
        // Save's key is cast to int so the log row can refer to the notice.
        var id = (int)Save(Map(dto, Get<SalesNotice>(dto.ID) ?? new SalesNotice { UserName = user }));
        Save(new SalesNoticeLog { NoticeID = id, Content = dto.Content, UserName = user });
        return "";
    }

    /// <summary>
    /// A null NoticeID returns the log of every notice, newest first.
    /// </summary>
    public async Task<PageResult<SalesNoticeLog>> GetNoticeLog(GetNoticeLogPageList query) =>
        Db.Set<SalesNoticeLog>().Where(l => query.NoticeID == null || l.NoticeID == query.NoticeID).OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public async Task<PageResult<SalesNotice>> GetNoticePageList(GetNoticePageList query) =>
        Db.Set<SalesNotice>().Where(n => string.IsNullOrEmpty(query.Title) || n.Title.Contains(query.Title)).OrderByDescending(n => n.NoticeTime).ToPageResult(query);

    public async Task<string> DeleteNotice(int id) => Delete<SalesNotice>(id);
}
