/*
 * Serves list, detail, save and delete endpoints for mailbox settings. Each action hands its input
 * to MailboxService through the inherited Service property and returns that result unchanged,
 * including the status strings from save and delete.
 */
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
    /// 邮箱配置控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class MailboxController : WebApiBaseController<MailboxService>
    {
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetPageList")]
        [OptSignature(OptName = "获取邮箱设置分页列表")]
        public PageResult<Mailbox> GetPageList([FromQuery] MailboxQuery query)
        {
            // MailboxQuery fields come from the query string, so paging options arrive as URL
            // parameters.
            return Service.GetPageList(query);
        }

        /// <summary>
        /// 获取实体数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMailbox")]
        [OptSignature(OptName = "获取邮箱设置详情")]
        public Mailbox GetMailbox(Guid? id)
        {
            // id has no route template, so it binds from the query string (GetMailbox?id=...), and
            // an absent id reaches the service as null.
            return Service.GetMailbox(id);
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveMailbox")]
        [OptSignature(OptName = "保存邮箱设置")]
        public string SaveMailbox(Mailbox model)
        {
            // Under [ApiController] the complex Mailbox parameter is read from the request body.
            return Service.SaveMailbox(model);
        }
                
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteMailbox/{id}")]
        [OptSignature(OptName = "删除邮箱设置")]
        public string DeleteMailbox(Guid? id)
        {
            // id comes from the path, and a value that is not a Guid fails model binding, so
            // [ApiController] answers 400 before this runs.
            return Service.DeleteMailbox(id);
        }
    }
}
