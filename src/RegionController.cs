/*
 * Serves the authenticated api/Region endpoints that list, read, save and delete region records,
 * and each one is a synchronous pass-through to the same-named RegionService method in Service.
 */
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using Valrelio.Entity;
using RAZR.DB;
using RAZR.Controller;
using Valrelio.Domain.IService;
using Valrelio.Application;
using Valrelio.Application.Controller;
using Microsoft.AspNetCore.Authorization;
using RAZR.Controller.Response;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class RegionController : WebApiBaseController<RegionService>
    {
        #region 国家维护
        /// <summary>
        /// 获取国家列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetPageList")]
        [OptSignature(OptName = "获取国家列表")]
        public PageResult<Region> GetPageList([FromQuery] RegionQuery query)
        {
            return Service.GetPageList(query);
        }
        /// <summary>
        /// 根据ID获取国家信息
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet, Route("GetRegion")]
        [OptSignature(OptName = "根据ID获取国家信息")]
        public Region? GetRegion(int id)
        {
            // id is a plain int, so a request without it binds as 0 instead of being rejected.
            return Service.GetRegion(id);
        }
        /// <summary>
        /// 保存国家
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("SaveRegion/{id?}")]
        [OptSignature(OptName = "保存国家")]
        public int? SaveRegion(int? id, RegionInputDto model)
        {
            // The {id?} segment is optional. A request to SaveRegion alone passes null and one to
            // SaveRegion/5 passes 5, and in both cases the body binds to model.
            return Service.SaveRegion(id, model);
        }
        /// <summary>
        /// 删除国家
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete, Route("DelRegion/{id}")]
        [OptSignature(OptName = "删除国家")]
        public string DelRegion(int id)
        {
            // Unlike in SaveRegion, the id segment is required here, so the route does not match
            // without it.
            return Service.DelRegion(id);
        }
        #endregion
    }
}
