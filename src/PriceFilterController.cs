/*
 * Provides authenticated endpoints under api/PriceFilter to add, page, remove and batch-upload
 * price-filter records, each a direct call into PriceFilterService through Service.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using RAZR.DB;
using Valrelio.Entity;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class PriceFilterController : WebApiBaseController<PriceFilterService>
    {
        /// <summary>
        /// 添加价格不支持记录
        /// </summary>
        [HttpPost]
        [Route("AddPriceFilter")]
        [OptSignature(OptName = "添加价格屏蔽记录")]
        public async Task<string> AddPriceFilter(string linkUrl)
        {
            // linkUrl is a simple string, so on this POST it is read from the query string rather
            // than the body. It reaches the service without any check in this controller.
            return await Service.AddPriceFilter(linkUrl);
        }

        /// <summary>
        /// 获取价格不支持分页列表
        /// </summary>
        /// <param name="query">查询条件</param>
        [HttpGet]
        [Route("GetPriceFilterPageList")]
        [OptSignature(OptName = "获取分页列表")]
        public PageResult<PriceFilter> GetPriceFilterPageList([FromQuery] PriceFilterQuery query)
        {
            return Service.GetPriceFilterPageList(query);
        }

        /// <summary>
        /// 删除价格不支持
        /// </summary>
        [HttpPost]
        [Route("DelPriceFilter")]
        [OptSignature(OptName = "移除价格屏蔽记录")]
        public string DelPriceFilter(int?[] ids)
        {
            return Service.DelPriceFilter(ids);
        }

        [HttpPost]
        [Route("BatchUploadPriceFilter")]
        [OptSignature(OptName = "批量上传价格屏蔽记录")]
        public async Task<string> BatchUploadPriceFilter()
        {
            // This action binds no parameters and passes nothing to the service, so the service
            // itself must obtain whatever the upload consists of.
            return await Service.BatchUploadPriceFilter();
        }
    }
}
