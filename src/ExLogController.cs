using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Valrelio.Entity.Dtos.OutputDtos;
using Valrelio.Entity.Models;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 异常日志控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ExLogController : WebApiBaseController<LogService>
    {
        /// <summary>
        /// 获取异常日志列表
        /// </summary>
        /// <param name="query">查询条件</param>
        /// <returns></returns>
        [HttpGet("GetExLogPageList")]
        [OptSignature(OptName = "获取异常日志分页列表")]
        public PageResult<ExceptionLog> GetExLogPageList([FromQuery] ExceptionLogQuery query)
            => Service.GetExLogPageList(query);
        /// <summary>
        /// 获取异常日志详情
        /// </summary>
        /// <param name="id">异常日志ID</param>
        /// <returns></returns>
        [HttpGet("GetExLog")]
        [OptSignature(OptName = "获取异常日志详情")]
        public ExceptionLog GetExLog(string id)
            => Service.GetExLog(id);

        /// <summary>
        /// 获取客户端异常日志列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "获取客户端日志列表")]
        public PageResult<ClientSideErrorLog> GetClientSideErrorLogListPage([FromQuery] ClientSideErrorLogQueryViewModel query)
            => Service.GetClientSideErrorLogListPage(query);

        /// <summary>
        /// 获取客户端异常日志详情
        /// </summary>
        /// <param name="id">客户端日志ID</param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "获取客户端日志详情")]
        public ClientSideErrorLog GetClientSideErrorLog(string id)
            => Service.GetClientSideErrorLog(id);
    }
}
