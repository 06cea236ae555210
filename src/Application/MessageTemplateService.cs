/*
 * Edits message templates and provides the shared render-then-send path. Render finds a template
 * by Code and fills in placeholders from an object's properties. Send then delivers the resulting
 * message over SMTP through an enabled mailbox.
 */
using System.Net;
using System.Net.Mail;
using System.Text.RegularExpressions;

namespace Valrelio.Application;

/// <summary>消息模板服务，也是各处渲染并发送模板邮件的共用代码</summary>
public class MessageTemplateService : BaseService
{
    public PageResult<MessageTemplate> GetMessageTemplateList(MessageTemplateQuery query) =>
        Db.Set<MessageTemplate>().Where(t => string.IsNullOrEmpty(query.Code) || t.Code.Contains(query.Code)).OrderByDescending(t => t.CreateTime).ToPageResult(query);

    public string SaveMessageTemplate(Guid? templateID, MsgTemplateInputDto model) => Saved(Map(model, Get<MessageTemplate>(templateID) ?? new MessageTemplate()));

    public MessageTemplate GetMessageTemplateDetail(Guid? templateID) => Get<MessageTemplate>(templateID);
    public string DelMessageTemplate(Guid? templateID) => Delete<MessageTemplate>(templateID);

    /// <summary>用代码为 code 的模板渲染消息，{Field} 换成 data 的同名属性；模板不存在时返回 null</summary>
    public TemplateMessage Render(string code, string to, object data)
    {
        var template = Db.Set<MessageTemplate>().FirstOrDefault(t => t.Code == code);
        // Each {Name} is replaced with the value of the public property Name on data. An unknown
        // name or a null value leaves the placeholder unchanged. Example: with OrderNo = "SO1",
        // "Order {OrderNo}" becomes "Order SO1".
        string Fill(string text) => Regex.Replace(text ?? "", @"\{(\w+)\}", m => data.GetType().GetProperty(m.Groups[1].Value)?.GetValue(data)?.ToString() ?? m.Value);
        return template == null ? null : new TemplateMessage { To = to, Subject = Fill(template.Subject), Body = Fill(template.Body) };
    }

    /// <summary>通过启用的邮箱发送消息；没有启用的邮箱时返回提示</summary>
    public string Send(TemplateMessage message)
    {
        // The first enabled mailbox is used. Credentials are set only when that mailbox has a user
        // name.
        var box = Db.Set<Mailbox>().FirstOrDefault(m => m.Enabled);
        if (box == null) return "没有可用的发信邮箱";
        using var client = new SmtpClient(box.Host, box.Port) { EnableSsl = box.EnableSsl };
        if (!string.IsNullOrEmpty(box.UserName)) client.Credentials = new NetworkCredential(box.UserName, box.Password);
        client.Send(new MailMessage(box.Address, message.To, message.Subject, message.Body) { IsBodyHtml = true });
        return "";
    }
}
