/*
 * Serves the visitor chat inbox: pages of 20 messages, newest first, with the total unread count,
 * and marking chosen messages as read.
 */
namespace Valrelio.Application;

/// <summary>访客在线咨询消息</summary>
public class ChatService : BaseService
{
    /// <summary>第 index 页（每页 20 条，最新在前）的消息和未读数</summary>
    public async Task<ChutMessageModel> GetChatMsgAsync(int index) => new()
    {
        Messages = Db.Set<ChatMessage>().OrderByDescending(m => m.CreateTime).ToPageResult(new PageQuery { PageIndex = index }).ResultList,
        UnreadCount = Db.Set<ChatMessage>().Count(m => !m.IsRead)
    };

    public async Task UpdateChatMsgStateAsync(ChatMsgReadDto dto)
    {
        // The queried messages are tracked, so setting IsRead and one SaveChangesAsync updates
        // them all. IDs with no message are ignored.
        foreach (var message in Db.Set<ChatMessage>().Where(m => dto.Ids.Contains(m.ID))) message.IsRead = true;
        await Db.SaveChangesAsync();
    }
}
