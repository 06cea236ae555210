/*
 * Lists and deletes feedback and replies to it by email: PreviewReply renders the reply through
 * MessageTemplateService, and SendReply sends that rendering and then marks the feedback.
 */
namespace Valrelio.Application;

/// <summary>反馈及其邮件回复（模板 FeedbackReply，占位符 {UserName}、{Content}、{Reply}）</summary>
public class FeedbackService : BaseService
{
    public MessageTemplateService MessageTemplateService { get; set; }

    public PageResult<Feedback> GetBKPageList(FeedbackQuery query) =>
        Db.Set<Feedback>().Where(f => query.Replied == null || f.Replied == query.Replied).OrderByDescending(f => f.CreateTime).ToPageResult(query);

    public Feedback GetFeedBack(Guid? id) => Get<Feedback>(id);
    public string DeleteFeedBack(Guid? id) => Delete<Feedback>(id);

    public TemplateMessage PreviewReply(FeedbackReplyInputDto model) =>
        Get<Feedback>(model.FeedbackID) is { } f ? MessageTemplateService.Render("FeedbackReply", f.Email, new { f.UserName, f.Content, Reply = model.Content }) : null;

    /// <summary>发送回复邮件并把反馈标为已回复</summary>
    public string SendReply(FeedbackReplyInputDto model)
    {
        var feedback = Get<Feedback>(model.FeedbackID);
        if (feedback == null) return "反馈不存在";
        // The feedback was found above, so a null preview here can only come from Render.
        var message = PreviewReply(model);
        var result = message == null ? "回复模板不存在" : MessageTemplateService.Send(message);
        // Replied and ReplyContent change only after Send returns an empty string, so a failed
        // send leaves the feedback unreplied.
        if (result != "") return result;
        feedback.Replied = true;
        feedback.ReplyContent = model.Content;
        Db.SaveChanges();
        return "";
    }
}
