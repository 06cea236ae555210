/*
 * Gives authenticated clients a paged list and a detail lookup of operation logs, both answered by
 * LogService. Log records are keyed by a string id.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 操作日志控制器
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class OptLogController : WebApiBaseController<LogService>
    {
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetOptLogPageList")]
        [OptSignature(OptName = "获取操作日志分页列表")]
        public async Task<PageResult<OperationLog>> GetOptLogPageList([FromQuery] OperationLogQuery query)
        {
            // The method is async but awaits nothing, so it runs synchronously and returns the
            // service result in a completed task.
            return Service.GetOptLogPageList(query);
        }

        /// <summary>
        /// 获取实体数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetOptLog")]
        [OptSignature(OptName = "获取操作日志详情")]
        public OperationLog GetOptLog(string id)
        {
            // id is a string read from the query string and passed to the service as it is.
            return Service.GetOptLog(id);
        }
    }
}
