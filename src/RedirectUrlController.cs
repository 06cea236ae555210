/*
 * Exposes the authenticated api/RedirectUrl endpoints for listing, reading, saving, deleting and
 * bulk-importing redirect records keyed by Guid. Each action makes one synchronous call to the
 * same-named RedirectUrlService method in Service and returns that result as the response body.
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
    public class RedirectUrlController : WebApiBaseController<RedirectUrlService>
    {
        #region 链接重定向
        /// <summary>
        /// 获取链接重定向分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetRedirectUrlPageList")]
        [OptSignature(OptName = "获取链接重定向分页列表")]
        public PageResult<RedirectUrl> GetRedirectUrlPageList([FromQuery] RedirectUrlQuery query)
        {
            return Service.GetRedirectUrlPageList(query);
        }

        /// <summary>
        /// 获取链接重定向详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet, Route("GetRedirectUrl")]
        [OptSignature(OptName = "获取链接重定向详情")]
        public RedirectUrl? GetRedirectUrl(Guid? id)
        {
            // Because the parameter is Guid?, a missing id does not fail binding, but a malformed
            // Guid in the query string still produces a 400 under [ApiController].
            return Service.GetRedirectUrl(id);
        }

        /// <summary>
        /// 保存链接重定向
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("SaveRedirectUrl")]
        [OptSignature(OptName = "保存链接重定向")]
        public string SaveRedirectUrl(RedirectUrl model)
        {
            // The RedirectUrl entity is bound from the JSON body and handed to the service
            // unchanged.
            return Service.SaveRedirectUrl(model);
        }

        /// <summary>
        /// 删除链接重定向
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete, Route("DeleteRedirectUrl/{id}")]
        [OptSignature(OptName = "删除链接重定向")]
        public string DeleteRedirectUrl(Guid? id)
        {
            // id is taken from the route segment, so it must parse as a Guid before the action
            // runs.
            return Service.DeleteRedirectUrl(id);
        }

        /// <summary>
        /// 批量导入链接重定向
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("BatchImportRedirectUrl")]
        [OptSignature(OptName = "批量导入链接重定向")]
        public string BatchImportRedirectUrl()
        {
            // No parameters are bound, so this action passes no request data to the service.
            return Service.BatchImportRedirectUrl();
        }
        #endregion
    }
}
