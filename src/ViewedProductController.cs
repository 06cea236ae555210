/*
 * Exposes authenticated endpoints under api/ViewedProduct that page through viewed-product records
 * and delete them, passing each request to ViewedProductService and returning its result
 * unchanged.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 查看产品
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ViewedProductController : WebApiBaseController<ViewedProductService>
    {
        [HttpGet, Route("GetViewedProductPageList"), OptSignature(OptName = "查看产品分页查询")]
        public PageResult<ViewedProduct> GetViewedProductPageList([FromQuery] ViewedProductQuery query) {
            // Filter and paging fields bind from the query string into ViewedProductQuery.
            return Service.GetViewedProductPageList(query);
        }

        /// <summary>
        /// 删除浏览产品
        /// </summary>
        /// <param name="productIds">产品ID，传入数组删除多个</param>
        [HttpPost, Route("DelViewedProduct"), OptSignature(OptName = "删除浏览产品")]
        public string DelViewedProduct(int?[] productIds)
        {
            // One call can delete several products because productIds is an array of nullable
            // ints, and the service's string result is returned.
            return Service.DelViewedProduct(productIds);
        }
    }
}
