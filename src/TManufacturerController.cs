/*
 * Provides the maintenance endpoints for promoted manufacturers: paged listing, detail, save,
 * single and batch delete, and a batch import. Each one forwards to the TManufacturerService from
 * the base controller and returns its result directly. Records here are identified by int? ids,
 * which bind from the query string, the route path or the request body depending on the action.
 */
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 推广品牌维护
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class TManufacturerController : Valrelio.Application.Controller.WebApiBaseController<TManufacturerService>
    {


        [HttpGet]
        [Route(nameof(GetTManufacturerPageList))]
        [OptSignature(OptName = "获取推广品牌维护分页列表")]
        public PageResult<Valrelio.Entity.TManufacturer> GetTManufacturerPageList([FromQuery] Valrelio.Entity.TManufacturerQuery query)
        {
            return this.Service.GetTManufacturerPageList(query);
        }


        [HttpGet]
        [Route(nameof(GetTManufacturer))]
        [OptSignature(OptName = "获取推广品牌详情")]
        public TManufacturer GetTManufacturer(int? id)
        {
            return this.Service.GetTManufacturer(id);
        }


        [HttpPost]
        [Route(nameof(SaveTManufacturer))]
        [OptSignature(OptName = "保存推广品牌")]
        public string SaveTManufacturer(int? id, TManufacturerInputDto model)
        {
            // id comes from the query string and model from the JSON body. Both are passed on
            // together, so the service sees the target id next to the new values.
            return this.Service.SaveTManufacturer(id, model);
        }


        [HttpDelete]
        [Route("DeleteTManufacturer/{id}")]
        [OptSignature(OptName = "删除推广品牌")]
        public string DeleteTManufacturer(int? id)
        {
            return this.Service.DeleteTManufacturer(id);
        }

        [HttpPost]
        [Route(nameof(BatchDeleteTManufacturer))]
        [OptSignature(OptName = "批量删除推广品牌")]
        public string BatchDeleteTManufacturer(int?[] ids)
        {
            // The full id array goes to the service in a single call rather than one delete per
            // id.
            return Service.BatchDeleteTManufacturer(ids);
        }

        [HttpPost]
        [Route(nameof(BatchImportTManufacturer))]
        [OptSignature(OptName = "批量导入推广品牌")]
        public string BatchImportTManufacturer()
        {
            // No input is bound from the request, and the service method takes no arguments.
            return this.Service.BatchImportTManufacturer();
        }


    }
}
