/*
 * Exposes admin endpoints that list, add, remove and bulk-upload stock filter records. Each action
 * passes its bound input to the StockFilterService held by the base controller and returns that
 * service's result as is. Routes are api/StockFilter/ followed by the method name. [Authorize] on
 * the class applies the authorization policy to every action.
 */
using Valrelio.Application;
using Valrelio.Domain;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{

    /// <summary>
    /// 库存过滤
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class StockFilterController : Valrelio.Application.Controller.WebApiBaseController<StockFilterService>
    {
        [HttpGet]
        [Route(nameof(GetStockFilterPageList))]
        [OptSignature(OptName = "获取库存过滤分页列表")]
        public PageResult<Valrelio.Entity.StockFilter> GetStockFilterPageList([FromQuery] Valrelio.Entity.StockFilterQuery query)
        {
            return this.Service.GetStockFilterPageList(query);
        }


        /// <summary>
        /// linkUrl is a simple type, so under [ApiController] it binds from the query string rather
        /// than the request body.
        /// </summary>
        [HttpPost]
        [Route(nameof(AddStockFilter))]
        [OptSignature(OptName = "添加价格屏蔽记录")]
        public async Task<string> AddStockFilter(string linkUrl)
        {
            return await this.Service.AddStockFilter(linkUrl);
        }


        [HttpPost]
        [Route(nameof(DelStockFilter))]
        [OptSignature(OptName = "移除库存过滤")]
        public string DelStockFilter(int?[] ids)
        {
            return this.Service.DelStockFilter(ids);
        }


        /// <summary>
        /// Nothing is bound from the request here, and the service call takes no arguments.
        /// </summary>
        [HttpPost]
        [Route(nameof(BatchUploadStockFilter))]
        [OptSignature(OptName = "批量上传库存过滤")]
        public async Task<string> BatchUploadStockFilter()
        {
            return await Service.BatchUploadStockFilter();
        }


    }
}
