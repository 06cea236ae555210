/*
 * Handles custom pricing under api/CustomPrice for authenticated callers, forwarding each request
 * to CustomPriceService and returning its result. Prices are keyed by product ID: a lookup takes
 * one nullable int, and deletion takes an array of them.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALVARIO.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 个性化定价
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CustomPriceController : WebApiBaseController<CustomPriceService>
    {
        /// <summary>
        /// 获取个性化定价分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomPricePageList")]
        [OptSignature(OptName = "获取个性化定价分页列表")]
        public PageResult<CustomPrice> GetCustomPricePageList([FromQuery] CustomPriceQuery query)
        {
            // CustomPriceQuery is bound from the query string.
            return Service.GetCustomPricePageList(query);
        }

        /// <summary>
        /// 获取个性化定价
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomPrice")]
        [OptSignature(OptName = "获取个性化定价")]
        public CustomPrice GetCustomPrice(int? productID)
        {
            // productID is nullable, so a request without it reaches the service as null rather
            // than 0.
            return Service.GetCustomPrice(productID);
        }



        /// <summary>
        /// 保存个性化定价
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveCustomPrice")]
        [OptSignature(OptName = "保存个性化定价")]
        public string SaveCustomPrice(CustomPriceInputDto model)
        {
            // The route has no ID, so the product to price must be identified inside the body
            // model.
            return Service.SaveCustomPrice(model);
        }

        /// <summary>
        /// 删除个性化定价
        /// </summary>
        /// <param name="productIDs"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("DelCustomPrice")]
        [OptSignature(OptName = "删除个性化定价")]
        public string DelCustomPrice(int?[] productIDs)
        {
            // productIDs can contain nulls, and they are passed on unchanged.
            return Service.DelCustomPrice(productIDs);
        }


    }
}
