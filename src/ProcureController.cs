/*
 * Provides authenticated procurement endpoints for purchase quotes: inquiry notices, quote and BOM
 * pages, single and bulk quoting, submitting, no-stock marking and cancellation. It also covers
 * pending purchase requests and creating, listing, updating and receiving purchase orders. Each
 * action awaits one ProcureService method through Service and returns its result unchanged, so
 * this controller performs no checks of its own. The class route ends in [action], and no action
 * declares its own template.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Entity;
using Microsoft.AspNetCore.Mvc;
using System.Threading.Tasks;
using Valrelio.Domain.IService;
using RAZR.DB;
using System;
using System.Collections.Generic;
using RAZR.Util;
using RAZR;
using Microsoft.AspNetCore.Authorization;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// Because each URL is api/Procure/ plus the action name, renaming a method changes its URL.
    /// Under the ASP.NET Core default that drops an Async suffix from action names,
    /// GetQuoteByIdAsync and QuoteAsync are reached as GetQuoteById and Quote.
    /// </summary>
    [Route("api/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class ProcureController : WebApiBaseController<ProcureService>
    {
        #region 询价单
        /// <summary>
        /// 通知新的询价单
        /// </summary>
        [HttpPost]
        public async Task<string> NoticeCheckPrice(NoticeProcureDto dto)
        {
            // This action and NoticeStock share a summary, but they take different DTOs and call
            // different service methods.
            return await Service.NoticeCheckPriceAsync(dto);
        }

        /// <summary>
        /// 获取询价单分页列表
        /// </summary>
        /// <param name="dto">询价单查询实体</param>
        /// <returns>询价单实体分页结果</returns>
        [HttpGet]
        public async Task<PageResult<PurchaseQuote>> GetPurchaseQuotePage([FromQuery] PurchaseQuotePageDto dto)
        {
            return await Service.GetPurchaseQuotePageAsync(dto);
        }

        /// <summary>
        /// 获取报单物料分页列表
        /// </summary>
        /// <param name="dto">报单物料查询实体</param>
        /// <returns>报单物料实体分页结果</returns>
        [HttpGet]
        public async Task<PageResult<PurchaseQuoteBom>> GetPurchaseQuoteBomPage([FromQuery] PurchaseQuoteBomPageDto dto)
        {
            return await Service.GetPurchaseQuoteBomPageAsync(dto);
        }

        /// <summary>
        /// 根据id获取报单详情
        /// </summary>
        /// <param name="id">id</param>
        [HttpGet]
        public async Task<PurchaseQuote> GetQuoteByIdAsync(Guid? id)
        {
            // id is read from the query string because Guid? is a simple type, and a missing key
            // passes null to the service.
            return await Service.GetQuoteByIdAsync(id);
        }

        /// <summary>
        /// 报价
        /// ("状态不是已派单给自己的单据，不允许报价")
        /// ("物料个数与询价单个数不符合")
        /// ("欠货数不正确")
        /// ("报单日期不能大于今天")
        /// ("建议进价不能为空")
        /// ("建议进价必须大于0")
        /// ("运费比例不能为空")
        /// ("运费比例必须大于0")
        /// ("交期不能为空")
        /// ("交期必须是正整数")
        /// ("数量不正确")
        /// ("单价不正确")
        /// ("小计金额不正确")
        /// ("返点比例不能为空")
        /// ("返点比例不正确")
        /// ("返点金额不正确")
        /// </summary>
        [HttpPost]
        public async Task<string> UpdateQuote(UpdateQuoteBomDto dto)
        {
            return await Service.UpdateQuoteAsync(dto);
        }

        /// <summary>
        /// 批量报价
        /// ("状态不是已派单给自己的单据，不允许报价")
        /// ("物料个数与询价单个数不符合")
        /// ("欠货数不正确")
        /// ("报单日期不能大于今天")
        /// ("建议进价不能为空")
        /// ("建议进价必须大于0")
        /// ("运费比例不能为空")
        /// ("运费比例必须大于0")
        /// ("交期不能为空")
        /// ("交期必须是正整数")
        /// ("数量不正确")
        /// ("单价不正确")
        /// ("小计金额不正确")
        /// ("返点比例不能为空")
        /// ("返点比例不正确")
        /// ("返点金额不正确")
        /// </summary>
        [HttpPost]
        public async Task<string> BulkUpdateQuote(List<UpdateQuoteBomDto> dto)
        {
            // Takes a JSON array of the same UpdateQuoteBomDto that UpdateQuote uses and hands the
            // whole list to the service in one call. How one failing element affects the rest is
            // decided there.
            return await Service.BulkUpdateQuoteAsync(dto);
        }

        /// <summary>
        /// 报单
        /// </summary>
        /// <param name="ids">报单id</param>
        [HttpPost]
        public async Task<string> QuoteAsync(List<Guid?> ids)
        {
            // The ids arrive as a JSON array in the body, whereas NoStock takes its single id from
            // the query string.
            return await Service.QuoteAsync(ids);
        }

        /// <summary>
        /// 无单
        /// </summary>
        /// <param name="id">报单id</param>
        [HttpPost]
        public async Task<string> NoStock(Guid? id)
        {
            return await Service.NoStockAsync(id);
        }

        /// <summary>
        /// 通知新的询价单
        /// </summary>
        [HttpPost]
        public async Task<string> NoticeStock(ProcureStockDto dto)
        {
            return await Service.NoticeStockAsync(dto);
        }

        /// <summary>
        /// 取消报价
        /// </summary>
        [HttpPost]
        public async Task<string> CancelPurchaseQuote(CancelPurchaseQuoteDto dto)
        {
            return await Service.CancelPurchaseQuoteAsync(dto);
        }
        #endregion

        /// <summary>
        /// 获取待请货分页列表
        /// </summary>
        /// <param name="dto">待请货查询条件</param>
        /// <returns>待请购分页实体列表</returns>
        [HttpGet]
        public async Task<PageResult<PurchasePending>> GetPurchasePendingPage([FromQuery] GetPurchasePendingPageDto dto)
        {
            return await Service.GetPurchasePendingPageAsync(dto);
        }

        /// <summary>
        /// 生成请购单（拆分订单）
        /// </summary>
        /// <param name="dto">待请购查询明细条件</param>
        [HttpPost]
        public async Task<Guid?> AddPurchaseOrder(AddPurchaseOrderDto dto)
        {
            // Returns the new request's id as Guid?, unlike the string results of the other write
            // actions here.
            return await Service.AddPurchaseOrderAsync(dto);
        }

        #region 请购单
        /// <summary>
        /// 获取采购订单分页列表
        /// </summary>
        /// <param name="dto">采购订单查询实体</param>
        /// <returns>采购订单实体分页结果</returns>
        [HttpGet]
        public async Task<PageResult<PurchaseOrder>> GetPurchaseOrderPage([FromQuery] GetPurchaseOrderPageDto dto)
        {
            return await Service.GetPurchaseOrderPageAsync(dto);
        }

        /// <summary>
        /// Fetches one purchase order by an id read from the query string, and passes null on when
        /// the key is absent.
        /// </summary>
        [HttpGet]
        public async Task<PurchaseOrder> GetPurchaseOrderById(Guid? id)
        {
            return await Service.GetPurchaseOrderByIdAsync(id);
        }

        /// <summary>
        /// 更新采购订单信息
        /// </summary>
        /// <param name="dto">采购订单修改实体</param>
        /// <returns>采购订单ID</returns>
        [HttpPost]
        public async Task<string> UpdatePurchaseOrder(UpdatePurchaseOrderDto dto)
        {
            return await Service.UpdatePurchaseOrderAsync(dto);
        }

        /// <summary>
        /// 获取待收货分页列表
        /// </summary>
        /// <param name="dto">待收货查询条件</param>
        /// <returns>待收货分页实体列表</returns>
        [HttpGet]
        public async Task<PageResult<PurchaseOrderBom>> GetPurchasePendingReceiptPage([FromQuery] GetPurchasePendingReceiptPageDto dto)
        {
            // The page holds PurchaseOrderBom items, not the PurchaseOrder records that
            // GetPurchaseOrderPage returns.
            return await Service.GetPurchasePendingReceiptPageAsync(dto);
        }
        #endregion
    }
}
