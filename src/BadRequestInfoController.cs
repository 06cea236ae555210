/*
 * Gives authenticated clients read-only access to recorded bad-request entries under
 * api/BadRequestInfo. It offers a paged list filtered by query-string fields and a single entry by
 * integer id, both fetched from BadRequestInfoService.
 */
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using TALVARIO.DB;
using Microsoft.AspNetCore.Authorization;
using TALVARIO.Util;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class BadRequestInfoController : WebApiBaseController<BadRequestInfoService>
    {
        [HttpGet, Route("GetBadRequestInfoPageList"), OptSignature(OptName = "获取单据错误请求信息列表")]
        public PageResult<BadRequestInfo> GetBadRequestInfoPageList([FromQuery]BadRequestInfoQuery query)
        {
            return Service.GetBadRequestInfoPageList(query);
        }

        /// <summary>
        /// id is bound from the query string and may be absent, in which case null is passed on to
        /// the service.
        /// </summary>
        [HttpGet, Route("GetBadRequestInfo"), OptSignature(OptName = "获取会话黑名单详情")]
        public BadRequestInfo GetBadRequestInfo(int? id)
        {
            return Service.GetBadRequestInfo(id);
        }
    }
}
