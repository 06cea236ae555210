/*
 * Serves the admin side of user feedback: paged listing, detail, deletion and replies. Each action
 * is a one-line pass-through to the feedback service, tagged with an operation name. Replying uses
 * two calls that take the same input type: one returns a template message built from it, the other
 * returns only a status string.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 反馈控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class FeedbackController : WebApiBaseController<FeedbackService>
    {

        /// <summary>
        /// 获取反馈信息分页列表
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        [HttpGet("GetBKPageList")]
        [OptSignature(OptName = "获取后台反馈分页列表")]
        public PageResult<Feedback> GetBKPageList([FromQuery] FeedbackQuery query)
            => Service.GetBKPageList(query);

        /// <summary>
        /// 获取反馈信息详情
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetFeedBack")]
        [OptSignature(OptName = "获取反馈详情")]
        public Feedback GetFeedBack(Guid? id)
            => Service.GetFeedBack(id);

        /// <summary>
        /// 删除反馈信息
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        [HttpDelete("DeleteFeedBack/{id}")]
        [OptSignature(OptName = "删除反馈信息")]
        public string DeleteFeedBack(Guid? id)
            => Service.DeleteFeedBack(id);

        /// <summary>
        /// Takes the same input as SendReply, so a client can show this message before sending it.
        /// </summary>
        [HttpPost("PreviewReply")]
        [OptSignature(OptName = "预览回复信息")]
        public TemplateMessage PreviewReply(FeedbackReplyInputDto model)
            => Service.PreviewReply(model);
        /// <summary>
        /// Returns a string from the service rather than the message, so PreviewReply is the only
        /// action here that hands the message back.
        /// </summary>
        [HttpPost("SendReply")]
        [OptSignature(OptName = "发送反馈回复")]
        public string SendReply(FeedbackReplyInputDto model)
            => Service.SendReply(model);
    }
}
