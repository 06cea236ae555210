/*
 * Exposes the product-management HTTP endpoints under api/Product, and [Authorize] admits only
 * authenticated callers. Every action except ExportProduct hands its bound arguments to the
 * same-named method on the ProductService instance held in Service and returns that result
 * unchanged. Routes come either from an explicit Route name or from the method name through
 * "[action]". ExportProduct has its own logic: it takes the service's export list, writes it to a
 * GB2312-encoded CSV file on the server and answers with a bare 200 status.
 */
using Valrelio.Entity;
using Valrelio.Entity.Dtos.OutputDtos;
using Valrelio.Domain;
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Application.Filter;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using RAZR.Controller;
using RAZR.Controller.Response;
using RAZR.DB;
using RAZR.Mapper;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using RAZR.Util;
using MiniExcelLibs;
using MiniExcelLibs.Csv;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// [ApiController] answers invalid model state with 400 before an action body runs, and binds
    /// complex parameters that have no source attribute from the request body.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ProductController : WebApiBaseController<ProductService>
    {
        #region 产品管理
        /// <summary>
        /// 获取产品列表
        /// </summary>
        /// <returns></returns>
        [HttpPost, Route("GetList")]
        [OptSignature(OptName = "获取产品列表")]
        public async Task<PageResult<ProductEx>> GetList([FromBody] ProductQuery query)
        {
            // This is POST rather than GET because the ProductQuery filter is read from the JSON
            // body.
            return await Service.GetList(query);
        }

        /// <summary>
        /// 平台硬件料号传入接口
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        [HttpGet, Route("AutoPart")]
        public async Task<List<ProductEx>> AutoPart(string partNo, bool needQty = false, bool needPrice = false, bool needUrl = false)
        {
            // The three flags default to false when they are absent from the query string, and the
            // trailing 10 is a fixed argument the caller cannot change.
            return await Service.AutoPart(partNo, needQty, needPrice, needUrl, 10);
        }
        /// <summary>
        /// 平台查询接口 - 根据ProductID获取产品用户定制价格
        /// </summary>
        /// <param name="productID"></param>
        /// <returns></returns>
        [HttpGet, Route("GetProductPrice")]
        public CustomPriceOutputDto GetProductPrice(int? productID)
        {
            // productID is nullable, so a request without it still reaches the service, which
            // receives null.
            return Service.GetProductPrice(productID);
        }

        /// <summary>
        /// 获取平台价格页码表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet,Route("GetProductPricePageList")]
        [OptSignature(OptName = "获取平台价格分页列表")]
        public async Task<PageResult<ProductPrice>> GetProductPricePageList([FromQuery] ProductPriceQuery query)
        {
            // [FromQuery] fills the query object field by field from query-string keys, so paging
            // and filter values arrive as URL parameters.
            return await Service.GetProductPricePageList(query);
        }

        /// <summary>
        /// 获取推广产品分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetOProductPageList")]
        [OptSignature(OptName = "获取推广产品分页列表")]
        public PageResult<TProduct> GetOProductPageList([FromQuery] TProductQuery query)
        {
            // Unlike its neighbours this action is synchronous, so the request thread is held
            // until the service returns the page.
            return Service.GetOProductPageList(query);
        }

        /// <summary>
        /// 批量上传推广产品
        /// </summary>
        /// <returns></returns>
        [HttpPost,Route("BatchImportTProduct")]
        [OptSignature(OptName = "批量上传推广产品")]
        public async Task<string> BatchImportTProduct()
        {
            // No parameters are bound by this action, so the service is called with nothing taken
            // from the request here.
            return await Service.BatchImportTProduct();
        }

        /// <summary>
        /// 批量更新指定站点推广产品
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost,Route("BatchUpdateOwnSiteTProduct")]
        [OptSignature(OptName = "批量更新指定站点推广产品")]
        public async Task<string> BatchUpdateOwnSiteTProduct(TProductUpdateIDto dto) 
        {
            // dto has no source attribute, and under [ApiController] a complex type like this is
            // read from the JSON body.
            return await Service.BatchUpdateOwnSiteTProduct(dto);
        }

        /// <summary>
        /// 根据ID批量删除推广产品
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [HttpDelete,Route("BatchDeleteTProductByID")]
        [OptSignature(OptName = "根据ID批量删除推广产品")]
        public async Task<string> BatchDeleteTProductByID(int?[] ids)
        {
            return await Service.BatchDeleteTProductByID(ids);
        }

        /// <summary>
        /// 批量删除指定站点的推广产品
        /// </summary>
        /// <param name="ownSite"></param>
        /// <returns></returns>
        [HttpDelete,Route("BatchDeleteTProductByOwnSite")]
        [OptSignature(OptName = "批量删除指定站点的推广产品")]
        public async Task<string> BatchDeleteTProductByOwnSite(string ownSite)
        {
            // ownSite is a simple type that the route does not name, so it binds from the query
            // string.
            return await Service.BatchDeleteTProductByOwnSite(ownSite);
        }

        /// <summary>
        /// 分页获取每日无货产品
        /// </summary>
        /// <param name="queryDto"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "分页获取每日无货产品")]
        public async Task<ActionResult<PageResult<DailyNoStockProductPageListItemDto>>> DailyNoStockProductPage([FromQuery] DailyNoStockProductPageQueryDto queryDto)
        {
            // The awaited PageResult converts implicitly to ActionResult<T> and is written as a
            // normal 200 body.
            return await Service.DailyNoStockProductPage(queryDto);
        }

        /// <summary>
        /// 更新无货产品处理状态
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "更新无货产品处理状态")]
        public async Task<ActionResult<string>> UpdateDailyNoStockProductState(UpdateDailyNoStockProductStateDto dto)
        {
            return await Service.UpdateDailyNoStockProductState(dto);
        }

        /// <summary>
        /// 下载推广产品
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpGet,Route("ExportTProduct")]
        [OptSignature(OptName = "下载推广产品")]
        public string ExportTProduct([FromQuery]TProductIDto dto)
        {
            // The filter arrives as query-string values, and the service's string is returned as
            // the body.
            return Service.ExportTProduct(dto);
        }

        /// <summary>
        /// 下载产品csv
        /// </summary>
        /// <returns></returns>
        [HttpGet,Route("ExportProduct")]
        [OptSignature(OptName = "下载推广产品")]
        public async Task<HttpResponseMessage> ExportProduct()
        {
            // The whole list is awaited first, and every step below runs synchronously on that
            // result.
            List<OProduct> exportList = await Service.ExportProduct();
            // On .NET Core the name "gb2312" resolves only after a code-pages provider has been
            // registered through Encoding.RegisterProvider, and otherwise this lambda throws when
            // MiniExcel opens the writer.
            var config = new CsvConfiguration()
            {
                // 指定 CSV 写入器使用 GB2312 编码
                StreamWriterFunc = stream => new StreamWriter(stream,
                    System.Text.Encoding.GetEncoding("gb2312"))
            };
            // The name uses only the local month and day, for example VALRELIO_octopart_0315.csv
            // on 15 March. A second export on the same day targets the same file.
            string fileName = "VALRELIO_octopart_" + DateTime.Now.ToString("MMdd") + ".csv";
            // CommonUtils.GetMapPath maps the relative path to the location that MiniExcel writes
            // to.
            string fileUrl = CommonUtils.GetMapPath("/res/platform/octopart/" + fileName);
            // With overwriteFile set to true, a second export on the same day replaces the earlier
            // file.
            MiniExcel.SaveAs(fileUrl, exportList, excelType: ExcelType.CSV, configuration: config, overwriteFile: true);
            // The CSV stays on the server, and the response carries no content, only status 200.
            HttpResponseMessage response = new HttpResponseMessage();
            response.StatusCode = System.Net.HttpStatusCode.OK;
            return response;
        }

        /// <summary>
        /// The route is api/Product/RegionProductPage, taken from the method name through [action].
        /// </summary>
        [HttpGet("[action]")]
        public async Task<PageResult<RegionProduct>> RegionProductPage([FromQuery] RegionProductQueryDto queryDto)
        {
            return await Service.RegionProductPage(queryDto);
        }

        /// <summary>
        /// Returns a paged list of DisplayStoreCustomPrice rows, filtered by the dto bound from the
        /// query string.
        /// </summary>
        [HttpGet("[action]")]
        public async Task<PageResult<DisplayStoreCustomPrice>> ProductNoPricePage([FromQuery] ProductNoPricePageDto dto)
        {
            return await Service.ProductNoPricePage(dto);
        }

        /// <summary>
        /// Takes a list of int product ids on a DELETE request and returns the service's status
        /// string.
        /// </summary>
        [HttpDelete("[action]")]
        public async Task<string> DeleteRegionProducts(List<int> productIds)
        {
            return await Service.DeleteRegionProducts(productIds);
        }

        /// <summary>
        /// Like BatchImportTProduct, this action binds nothing from the request.
        /// </summary>
        [HttpPost("[action]")]
        public async Task<string> UploadRegionProducts()
        {
            return await Service.UploadRegionProducts();
        }
        #endregion
    }
}
