/*
 * Serves the admin endpoints for system messages: a paged list, a single message, save and delete.
 * Each one forwards to the SysMessageService from the base controller and returns its value
 * directly. Routes join api/SysMessage with the method name, except delete, which also puts the id
 * in the path.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RAZR.DB;
using System;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 系统消息
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class SysMessageController : WebApiBaseController<SysMessageService>
    {
        /// <summary>
        /// 获取分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route(nameof(GetPageList))]
        [OptSignature(OptName = "获取消息列表")]
        public PageResult<SysMessage> GetPageList([FromQuery] MessageQuery query)
        {
            return this.Service.GetPageList(query);
        }

        /// <summary>
        /// 获取消息详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route(nameof(GetSysMessage))]
        [OptSignature(OptName = "查看消息详情")]
        public SysMessage GetSysMessage(Guid? id)
        {
            return this.Service.GetSysMessage(id);
        }

        /// <summary>
        /// 保存消息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route(nameof(SaveSysMessage))]
        [OptSignature(OptName = "保存消息")]
        public Guid? SaveSysMessage(SysMessage model)
        {
            // The message arrives as the JSON body, and the Guid? returned by the service becomes
            // the response.
            return this.Service.SaveSysMessage(model);
        }

        /// <summary>
        /// 删除消息，以及关联的批量问候消息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteSysMessage/{id}")]
        [OptSignature(OptName = "删除消息")]
        public string DeleteSysMessage(Guid? id)
        {
            // The id comes from the path segment. A segment that is not a valid Guid fails model
            // binding, which [ApiController] answers with a 400 before this line runs.
            return this.Service.DeleteSysMessage(id);
        }

    }
}
