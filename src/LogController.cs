/*
 * Exposes one authenticated GET endpoint that reads a BusinessOperationLogDto from the query
 * string and passes it to LogService, returning its paged result unchanged. Because the route
 * includes [action], the path is api/Log/GetBusinessOperationLog.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Valrelio.Entity.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 综合日志api接口
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/[controller]/[action]")]
    public class LogController : WebApiBaseController<LogService>
    {
        /// <summary>
        /// 获取不同模块的操作日志
        /// </summary>
        /// <param name="dto">业务日志输入模型</param>
        /// <returns></returns>
        [HttpGet]
        [OptSignature(OptName = "获取不同业务模块操作日志")]
        public PageResult<BusinessOperationLog> GetBusinessOperationLog([FromQuery] BusinessOperationLogDto dto)
        {
            // Nothing is filtered or checked here, so paging and module selection are left to the
            // service.
            return Service.GetBusinessOperationLog(dto);
        }
    }
}
