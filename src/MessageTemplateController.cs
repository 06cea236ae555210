using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 消息模板控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class MessageTemplateController : WebApiBaseController<MessageTemplateService>
    {
        /// <summary>
        /// 获取消息模板列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMessageTemplateList")]
        [OptSignature(OptName = "获取消息模板列表")]
        public PageResult<MessageTemplate> GetMessageTemplateList([FromQuery] MessageTemplateQuery query) => Service.GetMessageTemplateList(query);

        /// <summary>
        /// 保存消息模板
        /// </summary>
        /// <param name="model"></param>
        /// <param name="templateID"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveMessageTemplate/{templateID?}")]
        [OptSignature(OptName = "保存消息模板")]
        public string SaveMessageTemplate([FromRoute]Guid? templateID, MsgTemplateInputDto model) => Service.SaveMessageTemplate(templateID,model);

        /// <summary>
        /// 获取消息模板
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMessageTemplateDetail")]
        [OptSignature(OptName = "获取消息模板详情")]
        public MessageTemplate GetMessageTemplateDetail(Guid? templateID) => Service.GetMessageTemplateDetail(templateID);

        /// <summary>
        /// 删除消息模板
        /// </summary>
        /// <param name="templateID"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DelMessageTemplate/{templateID}")]
        [OptSignature(OptName = "删除消息模板")]
        public string DelMessageTemplate(Guid? templateID) => Service.DelMessageTemplate(templateID);

    }
}
