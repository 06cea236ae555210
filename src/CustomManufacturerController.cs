/*
 * Serves the custom-manufacturer (brand) admin endpoints under api/CustomManufacturer to
 * authenticated callers, handing each input to CustomManufacturerService and returning its result.
 * Adding and batch-updating share a CustomManufacturerListInputDto body. Lookup uses an int mfgId,
 * and deletion takes an array of nullable IDs.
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
    /// 个性品牌管理
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CustomManufacturerController : WebApiBaseController<CustomManufacturerService>
    {
        /// <summary>
        /// 新增个性化品牌[是将要添加的分类同步至ERP]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("AddCustomManufacturers")]
        [OptSignature(OptName = "添加个性化品牌")]
        public string AddCustomManufacturer(CustomManufacturerListInputDto result)
        {
            // The C# method name is singular, but the route and the service call are both the
            // plural AddCustomManufacturers.
            return Service.AddCustomManufacturers(result);
        }

        /// <summary>
        /// 获取个性化品牌分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomManufacturerPageList")]
        [OptSignature(OptName = "获取个性化品牌分页列表")]
        public PageResult<CustomManufacturer> GetCustomManufacturerPageList([FromQuery] CustomManufacturerQuery query)
        {
            // CustomManufacturerQuery fields are bound from the query string.
            return Service.GetCustomManufacturerPageList(query);
        }

        /// <summary>
        /// 获取个性化品牌
        /// </summary>
        /// <param name="mfgId"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCustomManufacturer")]
        [OptSignature(OptName = "获取个性化品牌")]
        public CustomManufacturer GetCustomManufacturer(int mfgId)
        {
            // mfgId is a non-nullable int from the query string, so it arrives as 0 when omitted.
            return Service.GetCustomManufacturer(mfgId);
        }

        /// <summary>
        /// 修改多个个性化品牌[摆动展示顺序]
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateCustomManufacturerList")]
        [OptSignature(OptName = "批量更新个性化品牌")]
        public string UpdateCustomManufacturerList(CustomManufacturerListInputDto result)
        {
            // The list DTO is the same one AddCustomManufacturer accepts.
            return Service.UpdateCustomManufacturerList(result);
        }


        /// <summary>
        /// 修改个性化品牌
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("UpdateCustomManufacturer")]
        [OptSignature(OptName = "更新单个个性化品牌")]
        public string UpdateCustomManufacturer(CustomManufacturerInputDto model)
        {
            // The route carries no ID, unlike UpdateCustomCategory, so any identifier has to
            // travel inside the body model.
            return Service.UpdateCustomManufacturer(model);
        }


        /// <summary>
        /// 删除个性化品牌，只是将个性化品牌下关联的品牌数据清空，真正删除还是需要到ERP删除
        /// </summary>
        /// <param name="manufacturerIDs"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("DelCustomManufacturer")]
        [OptSignature(OptName = "删除个性化产品")]
        public string DelCustomManufacturer(int?[] manufacturerIDs)
        {
            // Null entries in manufacturerIDs are passed through untouched.
            return Service.DelCustomManufacturer(manufacturerIDs);
        }
    }
}
