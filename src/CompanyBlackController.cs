/*
 * Maintains a blacklist of companies keyed by company name under api/CompanyBlack: a paged list,
 * an add and a delete. Each action hands its input unchanged to CompanyBlackService and returns
 * its result, which is a string for the two writes.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CompanyBlackController : WebApiBaseController<CompanyBlackService>
    {
        [HttpGet]
        [Route("GetCompanyBlackPageList")]
        [OptSignature(OptName = "获取公司黑名单分页列表")]
        public PageResult<Entity.CompanyBlack> GetCompanyBlackPageList([FromQuery] CompanyBlackQuery query)
        {
            return Service.GetCompanyBlackPageList(query);
        }

        [HttpPost]
        [Route("SaveCompanyBlack")]
        [OptSignature(OptName = "保存邮箱设置")]
        public string SaveCompanyBlack(string companyName)
        {
            return Service.SaveCompanyBlack(companyName);
        }

		
        /// <summary>
        /// The name travels as a route segment, so clients must URL-encode names that contain
        /// slashes or other reserved characters.
        /// </summary>
        [HttpDelete]
        [Route("DeleteCompanyBlack/{companyName}")]
        [OptSignature(OptName = "删除公司黑名单")]
        public string DeleteCompanyBlack(string companyName)
        {
            return Service.DeleteCompanyBlack(companyName);
        }
    }
}
