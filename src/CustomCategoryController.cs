/*
 * Serves the custom-category admin endpoints under api/CustomCategory to authenticated callers,
 * passing each bound input to CustomCategoryService and returning its result unchanged. Adding
 * categories and batch-updating them both take a CustomCategoryListInputDto body. Single-item
 * actions identify a category by an int ID, and deletion takes an array of nullable IDs.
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
    /// 个性化分类管理
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CustomCategoryController : WebApiBaseController<CustomCategoryService>
    {

        /// <summary>
        /// 新增个性化分类[是将要添加的分类同步至ERP]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("AddCustomCategorys")]
        [OptSignature(OptName = "新增个性化分类")]
        public string AddCustomCategorys(CustomCategoryListInputDto result)
        {
            // result is read from the request body, and the service's string message is returned
            // as the response.
            return Service.AddCustomCategorys(result);
        }

        /// <summary>
        /// 获取个性化分类分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomCategoryPageList")]
        [OptSignature(OptName = "获取个性化分类分页列表")]
        public PageResult<CustomCategory> GetCustomCategoryPageList([FromQuery] CustomCategoryQuery query)
        {
            // CustomCategoryQuery fields bound from the query string drive the paging and
            // filtering.
            return Service.GetCustomCategoryPageList(query);
        }

        /// <summary>
        /// 获取个性分类详情
        /// </summary>
        /// <param name="categoryID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomCategory")]
        [OptSignature(OptName = "获取个性分类详情")]
        public CustomCategory GetCustomCategory(int categoryID)
        {
            // categoryID is a non-nullable int read from the query string, so a request without it
            // reaches the service as 0.
            return Service.GetCustomCategory(categoryID);
        }

        /// <summary>
        /// 修改多个个性化分类[摆动展示顺序]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateCustomCategoryList")]
        [OptSignature(OptName = "批量更新个性化分类")]
        public string UpdateCustomCategoryList(CustomCategoryListInputDto result)
        {
            // This uses the same list DTO as AddCustomCategorys; the service decides which fields
            // the update applies.
            return Service.UpdateCustomCategoryList(result);
        }


        /// <summary>
        /// 修改个性化分类
        /// </summary>
        /// <param name="categoryID"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateCustomCategory/{categoryID}")]
        [OptSignature(OptName = "更新个性化分类")]
        public string UpdateCustomCategory(int categoryID, CustomCategoryInputDto model)
        {
            // categoryID comes from the route and model from the body, and both reach the service
            // as separate arguments.
            return Service.UpdateCustomCategory(categoryID, model);
        }


        /// <summary>
        /// 删除个性化分类，只是将个性化分类下关联的分类数据清空，真正删除还是需要到ERP删除
        /// </summary>
        /// <param name="categoryIds"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("DelCustomCategory")]
        [OptSignature(OptName = "删除个性化分类")]
        public string DelCustomCategory(int?[] categoryIds)
        {
            // The IDs are nullable ints, so null entries in the array are passed to the service as
            // they are.
            return Service.DelCustomCategory(categoryIds);
        }
    }
}
