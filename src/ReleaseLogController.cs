/*
 * Exposes the authenticated api/ReleaseLog endpoints to list, read, save and delete release log
 * entries keyed by Guid, plus GetNewReleaseLog for recent entries. Each action synchronously calls
 * the same-named ReleaseLogService method on Service and returns its result.
 */
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using Valrelio.Entity;
using RAZR.DB;
using RAZR.Controller;
using Valrelio.Application;
using Valrelio.Application.Controller;
using Microsoft.AspNetCore.Authorization;
using RAZR.Controller.Response;
using System;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ReleaseLogController : WebApiBaseController<ReleaseLogService>
    {
        #region 发布日志
        /// <summary>
        /// 获取发布日志列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetReleaseLogList")]
        [OptSignature(OptName = "获取发布日志列表")]
        public PageResult<ReleaseLog> GetReleaseLogList([FromQuery] ReleaseLogQuery query)
        {
            return Service.GetReleaseLogList(query);
        }

        /// <summary>
        /// 查看发布日志详情
        /// </summary>
        /// <param name="Versionid"></param>
        /// <returns></returns>
        [HttpGet, Route("GetReleaseLog")]
        [OptSignature(OptName = "查看发布日志详情")]
        public ReleaseLog? GetReleaseLog(Guid? Versionid)
        {
            // Versionid binds from the query string by name, and model binding matches that name
            // case-insensitively, so versionid works as well.
            return Service.GetReleaseLog(Versionid);
        }

        /// <summary>
        /// 保存发布日志
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("SaveReleaseLog")]
        [OptSignature(OptName = "保存发布日志")]
        public Guid? SaveReleaseLog(ReleaseLog model)
        {
            // The service's Guid? is returned as the body, and by default a null is written as 204
            // No Content.
            return Service.SaveReleaseLog(model);
        }

        /// <summary>
        /// 删除发布日志
        /// </summary>
        /// <param name="Versionid"></param>
        /// <returns></returns>
        [HttpDelete, Route("DeleteReleaseLog/{Versionid}")]
        [OptSignature(OptName = "删除发布日志")]
        public string DeleteReleaseLog(Guid? Versionid)
        {
            // The route segment is named Versionid to match the parameter, so renaming one without
            // the other stops the route value from binding.
            return Service.DeleteReleaseLog(Versionid);
        }

        /// <summary>
        /// 获取最新5条记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetNewReleaseLog")]
        [OptSignature(OptName = "查看最新发布记录")]
        public PageResult<ReleaseLog> GetNewReleaseLog([FromQuery] ReleaseLogQuery query)
        {
            // This action takes the same ReleaseLogQuery as GetReleaseLogList, and the service
            // decides how many entries come back.
            return Service.GetNewReleaseLog(query);
        }
        #endregion
    }
}
