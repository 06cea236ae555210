/*
 * Serves the authenticated api/Promotion endpoints that list, fetch, save and delete promotion
 * records. Each action is synchronous and passes its bound argument unchanged to the same-named
 * PromotionService method held in Service.
 */
using Valrelio.Domain;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Entity;
using RAZR.Controller.Response;
using RAZR.Controller;
using RAZR.DB;
using Valrelio.Application.Controller;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using RAZR.Util;
using System.Transactions;
using Valrelio.Application;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class PromotionController : WebApiBaseController<PromotionService>
    {
        /// <summary>
        /// 获取活动列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetPromotionList")]
        [OptSignature(OptName = "获取活动列表")]
        public PageResult<Promotion> GetPromotionList([FromQuery] PromotionQuery query)
        {
            return Service.GetPromotionList(query);
        }

        /// <summary>
        /// 获取活动详情
        /// </summary>
        /// <param name="pId"></param>
        /// <returns></returns>
        [HttpGet, Route("GetDetail")]
        [OptSignature(OptName = "获取活动详情")]
        public Promotion? GetDetail(int? pId)
        {
            // pId is read from the query string, and when it is missing the service receives null.
            return Service.GetDetail(pId);
        }

        /// <summary>
        /// 保存活动
        /// </summary>
        /// <param name="param"></param>
        [HttpPost, Route("SavePromotion")]
        [OptSignature(OptName = "保存活动")]
        public string SavePromotion(Promotion param)
        {
            // The Promotion entity type is bound directly from the JSON body and passed on without
            // a separate input DTO.
            return Service.SavePromotion(param);
        }

        /// <summary>
        /// 删除活动
        /// </summary>
        /// <param name="pId"></param>
        /// <returns></returns>
        [HttpDelete, Route("DelPromotion/{pId}")]
        [OptSignature(OptName = "删除活动")]
        public string DelPromotion(int? pId)
        {
            // pId comes from the route segment, and [ApiController] rejects a segment that is not
            // an integer with 400.
            return Service.DelPromotion(pId);
        }
    }
}
