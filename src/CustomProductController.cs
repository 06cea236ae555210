/*
 * Serves custom-product admin endpoints under api/CustomProduct to authenticated callers,
 * forwarding each request to CustomProductService. Adding, batch-updating and deleting all take
 * the same CustomProductListInputDto body. Single-product actions use an int productID. The paged
 * listing is the one asynchronous action here, and it awaits the service's task.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALVARIO.DB;
using System;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 个性化产品管理
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CustomProductController : WebApiBaseController<CustomProductService>
    {

        /// <summary>
        /// 新增个性化产品[将要添加的产品，改变产品的classification，并批量同步至ERP]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("AddCustomProducts")]
        [OptSignature(OptName = "新增个性化产品")]
        public string AddCustomProducts(CustomProductListInputDto result)
        {
            // result comes from the request body, and the service's string message is returned.
            return Service.AddCustomProducts(result);
        }

        /// <summary>
        /// 获取个性化产品分页列表(可通过ProductID，SKU模糊查询)
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomProductPageList")]
        [OptSignature(OptName = "获取个性化产品分页列表")]
        public async Task<PageResult<CustomProductEx>> GetCustomProductPageList([FromQuery] CustomProductQuery query)
        {
            // The call is awaited, so the request thread is released while the service builds the
            // page of CustomProductEx rows.
            return await Service.GetCustomProductPageList(query);
        }

        /// <summary>
        /// 获取个性化产品详情
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomProduct")]
        [OptSignature(OptName = "获取个性化产品详情")]
        public CustomProduct GetCustomProduct(int productID)
        {
            // productID comes from the query string and is 0 when omitted.
            return Service.GetCustomProduct(productID);
        }



        /// <summary>
        /// 更新多个个性化产品[只允许更新分类摆放顺序]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateCustomProductList")]
        [OptSignature(OptName = "批量更新个性化产品")]
        public string UpdateCustomProductList(CustomProductListInputDto result)
        {
            // This takes the same list DTO as AddCustomProducts.
            return Service.UpdateCustomProductList(result);
        }

        /// <summary>
        /// 更新单个个性化产品
        /// </summary>
        /// <param name="productID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateCustomProduct/{productID?}")]
        [OptSignature(OptName = "单个更新个性化产品")]
        public string UpdateCustomProduct(int productID, CustomProductInputDto model)
        {
            // productID is optional in the route but is a non-nullable int, so omitting the
            // segment binds it to 0.
            return Service.UpdateCustomProduct(productID, model);
        }

        /// <summary>
        /// 删除个性化产品
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("DelCustomProduct")]
        [OptSignature(OptName = "删除个性化产品")]
        public string DelCustomProduct(CustomProductListInputDto result)
        {
            // Deletion takes the list DTO rather than an ID array, unlike the category and
            // manufacturer deletes.
            return Service.DelCustomProduct(result);
        }
    }
}
