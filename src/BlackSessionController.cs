/*
 * Maintains the session blacklist for authenticated callers under api/BlackSession. Paged listing,
 * detail lookup, save and delete are all delegated to BlackSessionService.
 */
using Valrelio.Domain;
using Valrelio.Entity;
using TALVARIO.DB;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class BlackSessionController : WebApiBaseController<BlackSessionService>
    {
        [HttpGet, Route("GetPageList"), OptSignature(OptName = "获取会话黑名单列表")]
        public PageResult<BlackSession> GetPageList([FromQuery]BlackSessionQuery query)
        {
            return Service.GetPageList(query);
        }

        [HttpGet, Route("GetBlackSession"),OptSignature(OptName ="获取会话黑名单详情")]
        public BlackSession GetBlackSession(Guid? id)
        {
            return Service.GetBlackSession(id);
        }

        /// <summary>
        /// Clients reach this save action through the SaveNewArrival/{id?} path, not its method
        /// name. With no id segment, id is null and is passed to the service together with the
        /// body-bound model.
        /// </summary>
        [HttpPost, Route("SaveNewArrival/{id?}"), OptSignature(OptName = "保存会话黑名单")]
        public string SaveBlackSession(Guid? id, BlackSessionInputDto model)
        {
            return Service.SaveBlackSession(id, model);
        }

        /// <summary>
        /// A path segment that does not parse as a GUID fails binding, so [ApiController] answers
        /// 400 and the service is never called.
        /// </summary>
        [HttpDelete, Route("DeleteBlackSession/{id}"), OptSignature(OptName = "删除会话黑名单")]
        public string DeleteBlackSession(Guid? id)
        {
            return Service.DeleteBlackSession(id);
        }

    }
}
