/*
 * Provides the authenticated api/ProductDescription endpoints for product descriptions, for the
 * list of product ids whose descriptions need updating, and for description keywords. Each action
 * calls the identically named method on the ProductDescriptionService held in Service and returns
 * its result. Three upload actions bind a multipart IFormFile. The two bulk delete actions take
 * lists of Guid ids, while UpdateDescriptionAndReplaceKeywords takes int product ids.
 */
using Microsoft.AspNetCore.Authorization;
using Valrelio.Domain;
using Valrelio.Entity;
using RAZR.Controller;
using RAZR.Controller.Response;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application.Controller;
using RAZR.DB;
using Microsoft.AspNetCore.Http;
using RAZR.Util;
using System;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using System.Transactions;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using System.ComponentModel.DataAnnotations;
using Valrelio.Application;
using Valrelio.Entity.Dtos.OutputDtos;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ProductDescriptionController : WebApiBaseController<ProductDescriptionService>
    {
        #region 产品描述
        /// <summary>
        /// 获取产品描述分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetProductDescriptionPageList")]
        [OptSignature(OptName = "获取产品描述分页列表")]
        public PageResult<ProductDescription> GetProductDescriptionPageList([FromQuery] ProductDescriptionQuery query)
        {
            return Service.GetProductDescriptionPageList(query);
        }

        /// <summary>
        /// 获取产品描述详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet, Route("GetProductDescription")]
        [OptSignature(OptName = "获取产品描述详情")]
        public ProductDescription? GetProductDescription(int? id)
        {
            // By default ASP.NET Core writes a null result as an empty 204 No Content response,
            // not as a JSON null.
            return Service.GetProductDescription(id);
        }

        /// <summary>
        /// 保存产品描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost, Route("SaveProductDescription")]
        [OptSignature(OptName = "保存产品描述")]
        public async Task<string> SaveProductDescription(ProductDescription model)
        {
            // model is read from the JSON body, and an invalid model state is answered with 400
            // before the service is called.
            return await Service.SaveProductDescription(model);
        }

        /// <summary>
        /// 删除产品描述
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete, Route("DeleteProductDescription/{id}")]
        [OptSignature(OptName = "删除产品描述")]
        public string DeleteProductDescription(int? id)
        {
            // id comes from the {id} route segment, and a segment that is not an integer fails
            // binding, so [ApiController] returns 400.
            return Service.DeleteProductDescription(id);
        }

        /// <summary>
        /// 批量导入产品描述
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost, Route("BatchImportProductDescription")]
        [OptSignature(OptName = "批量导入产品描述")]
        public string BatchImportProductDescription(IFormFile file)
        {
            return Service.BatchImportProductDescription();
        }

        /// <summary>
        /// 更新产品描述并替换其中的关键字
        /// </summary>
        /// <param name="productIds"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "更新产品描述并替换其中的关键字")]
        public async Task<ActionResult<string>> UpdateDescriptionAndReplaceKeywords([Required(ErrorMessage = "产品Id不能为空")] List<int> productIds)
        {
            // [Required] rejects only a missing or null list, answering 400 with its error
            // message. An empty list is non-null, so it passes validation and reaches the service.
            return await Service.UpdateDescriptionAndReplaceKeywords(productIds);
        }

        /// <summary>
        /// 批量上传需更新描述的产品Id
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "批量上传需更新描述的产品Id")]
        public async Task<string> UploadNeedUpdateDescProductIds(IFormFile file)
        {
            // The uploaded file is bound from multipart form data and handed to the service as it
            // is.
            return await Service.UploadNeedUpdateDescProductIds(file);
        }

        /// <summary>
        /// 分页获取需更新描述的产品Id
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "分页获取需更新描述的产品Id")]
        public async Task<ActionResult<PageResult<ProductDescriptionNeedUpdateDto>>> GetProductDescriptionNeedUpdatePage([FromQuery] ProductDescriptionNeedUpdateQueryParam param)
        {
            // The paged result reaches the client as a normal 200 body through the implicit
            // ActionResult<T> conversion.
            return await Service.GetProductDescriptionNeedUpdatePage(param);
        }

        /// <summary>
        /// 批量删除需更新描述的产品
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [HttpDelete("[action]")]
        [OptSignature(OptName = "批量删除需更新描述的产品")]
        public async Task<ActionResult<string>> DelProductDescriptionNeedUpdate(List<Guid> ids)
        {
            // Takes Guid ids of need-update entries, which is a different key type from the int
            // product ids accepted by UpdateDescriptionAndReplaceKeywords.
            return await Service.DelProductDescriptionNeedUpdate(ids);
        }

        /// <summary>
        /// 批量上传产品描述关键字
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "批量上传产品描述关键字")]
        public async Task<string> UploadProductDescriptionKeywords(IFormFile file)
        {
            // Uses the same multipart file binding as UploadNeedUpdateDescProductIds, here for the
            // keyword upload.
            return await Service.UploadProductDescriptionKeywords(file);
        }

        /// <summary>
        /// 分页产品描述关键字列表
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "分页获取产品描述关键字列表")]
        public async Task<PageResult<ProductDescriptionKeywordPageListItemDto>> ProductDescriptionKeywordPage([FromQuery] ProductDescriptionKeywordQueryViewModel viewModel)
        {
            // Paging and filter fields are filled from query-string keys that carry the same
            // names.
            return await Service.ProductDescriptionKeywordPage(viewModel);
        }

        /// <summary>
        /// 添加产品描述关键字
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "添加产品描述关键字")]
        public async Task<string> AddProductDescriptionKeyword(AddProductDescriptionKeywordViewModel viewModel)
        {
            // viewModel is bound from the JSON body and validated before the service is called.
            return await Service.AddProductDescriptionKeyword(viewModel);
        }

        /// <summary>
        /// 批量删除产品描述关键字
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [HttpDelete("[action]")]
        [OptSignature(OptName = "批量删除产品描述关键字")]
        public async Task<string> DeleteProductDescriptionKeywords(List<Guid> ids)
        {
            // Like DelProductDescriptionNeedUpdate, this action takes Guid keys, and the service's
            // string is returned as the body.
            return await Service.DeleteProductDescriptionKeywords(ids);
        }
        #endregion
    }
}
