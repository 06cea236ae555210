/*
 * Routes audit operations to AuditService under api/Audit/{action} for authenticated callers. The
 * operations are auditing, reversing an audit, fetching one audit record and paging through audit
 * models. Each action awaits the service and returns its result unchanged.
 */
using Valrelio.Domain.IService;
using Valrelio.Entity;
using TALVARIO.DB;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class AuditController : WebApiBaseController<AuditService>
    {

        /// <summary>
        /// Under MVC's default trimming of the Async suffix from action names, this is reached at
        /// api/Audit/Audit rather than api/Audit/AuditAsync. The same applies to the other three
        /// actions.
        /// </summary>
        [HttpPost]
        public async Task<string> AuditAsync(AuditDto dto)
        {
            return await Service.AuditAsync(dto);
        }
        [HttpPost]
        public async Task<string> AntiAuditAsync(Guid? id)
        {
            return await Service.AntiAuditAsync(id);
        }
        [HttpGet]
        public async Task<Audit> GetByIdAsync(Guid ? id)
        {
            return await Service.GetByIdAsync(id);
        }

        [HttpGet]
        public async Task<PageResult<AuditModel>> GetPageListAsync([FromQuery] GetAuditPageListDto dto)
        {
            return await Service.GetPageListAsync(dto);
        }

    }
}
