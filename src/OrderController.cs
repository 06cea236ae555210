/*
 * Exposes authenticated HTTP endpoints for sales orders and the records around them: payments and
 * their audit, bank accounts, exchange rates, order sync, merging, copying, delivery and order
 * emails, follow-up records, salesperson transfer, cancellation, refunds and after-sales cases.
 * Each action makes a single call. Most go to an OrderService method through Service, and two
 * follow-record actions go through _followRecordService. The action hands back that call's result
 * unchanged, so all checks and persistence happen in the services. The controller keeps no state
 * besides that property.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Valrelio.Domain;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// The base path is api/Order, and each action appends its own template; for example,
    /// GetOrderList is served at api/Order/GetOrderList. [Authorize] covers every action, so
    /// unauthenticated requests are refused before any service call. [ApiController] binds complex
    /// parameters from the JSON body unless they are marked [FromQuery], while simple ones such as
    /// Guid? come from the query string or route.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class OrderController : WebApiBaseController<OrderService>
    {
        /// <summary>
        /// Only SaveFollowRecord and DeleteFollowRecord use this public settable property, and
        /// nothing in this class assigns it, so it must be set before those two actions run or they
        /// throw a NullReferenceException. GetFollowRecord reads through Service instead.
        /// </summary>
        public FollowRecordService _followRecordService { get; set; }

        /// <summary>
        /// 获取订单分页列表
        /// </summary>
        /// <param name="query">订单查询实体</param>
        /// <returns>订单实体分页结果</returns>
        [HttpGet]
        [Route("GetOrderList")]
        [OptSignature(OptName = "获取订单分页列表")]
        public PageResult<SalesOrderEx> GetOrderList([FromQuery] SalesOrderQuery query)
        {
            return Service.GetOrderPageList(query);
        }

        /// <summary>
        /// 获取订单详情
        /// </summary>
        /// <param name="orderId">订单编码</param>
        /// <returns>订单详情实体</returns>
        [HttpGet]
        [Route("GetOrderDetail")]
        [OptSignature(OptName = "获取订单详情")]
        public SalesOrderEx GetOrderDetail(Guid? orderId)
        {
            // The second argument is always true from this endpoint. orderId binds from the query
            // string and is null when the key is absent.
            return Service.GetOrderDetail(orderId,true);
        }

        /// <summary>
        /// 保存订单
        /// </summary>
        /// <param name="model">订单实体</param>
        /// <returns>订单id</returns>
        [HttpPost]
        [Route("SaveOrder")]
        [OptSignature(OptName = "保存订单")]
        public async Task<Guid?> SaveOrder(SalesOrderEx model)
        {
            return await Service.SaveOrder(model);
        }

        /// <summary>
        /// AddPayments and UpdatePayments carry the same OptName label, so that label alone does
        /// not tell the two calls apart.
        /// </summary>
        [HttpPost]
        [Route("AddPayments")]
        [OptSignature(OptName = "保存支付信息")]
        public async Task<string> AddPayments(Payments model)
        {
            return await Service.AddPayments(model);
        }

        [HttpPost]
        [Route("UpdatePayments")]
        [OptSignature(OptName = "保存支付信息")]
        public async Task<string> UpdatePayments(Payments model)
        {
            return await Service.UpdatePayments(model);
        }

        /// <summary>
        /// The route keeps the spelling ChangExchangeRate, so clients must call
        /// api/Order/ChangExchangeRate.
        /// </summary>
        [HttpPost]
        [Route("ChangExchangeRate")]
        [OptSignature(OptName = "修改订单汇率")]
        public async Task<string> ChangExchangeRate(OrderExchangeRateDto dto)
        {
            return await Service.ChangExchangeRate(dto);
        }

        /// <summary>
        /// 保存支付单的实际到账金额
        /// </summary>
        [HttpPost]
        [Route("SavePaymentActualAmount")]
        [OptSignature(OptName = "保存实际到账金额")]
        public async Task<string> SavePaymentActualAmount(ActualAmountDto dto)
        {
            return await Service.SavePaymentActualAmount(dto);
        }

        /// <summary>
        /// HttpPost("[action]") substitutes the method name, which gives api/Order/AuditPayments,
        /// the same shape the other actions get from an explicit Route.
        /// </summary>
        [HttpPost("[action]")]
        [OptSignature(OptName = "审核收付款单据")]
        public async Task<string> AuditPayments(Entity.Dtos.OutputDtos.AuditPaymentsViewModel model)
        {
            return await Service.AuditPayments(model);
        }

        [HttpGet]
        [Route("GetBankAccountList")]
        [OptSignature(OptName = "获取账户信息分页列表")]
        public PageResult<BankAccount> GetBankAccountList([FromQuery] BankAccountQuery query)
        {
            return Service.GetBankAccountList(query);
        }

        [HttpGet]
        [Route("GetBankAccount")]
        [OptSignature(OptName = "获取账户信息详情")]
        public BankAccount GetBankAccount(Guid? id)
        {
            return Service.GetBankAccount(id);
        }

        /// <summary>
        /// {id} binds the Guid? from the path, as in DELETE
        /// api/Order/DeleteBankAccount/&lt;guid&gt;. A segment that does not parse as a Guid
        /// becomes a model-state error, which [ApiController] answers with a 400 before the service
        /// is called.
        /// </summary>
        [HttpDelete]
        [Route("DeleteBankAccount/{id}")]
        [OptSignature(OptName = "删除账户信息")]
        public string DeleteBankAccount(Guid? id)
        {
            return Service.DeleteBankAccount(id);
        }

        [HttpPost]
        [Route("SaveBankAccount")]
        [OptSignature(OptName = "保存账户信息")]
        public Guid? SaveBankAccount(BankAccount model)
        {
            return Service.SaveBankAccount(model);
        }

        /// <summary>
        /// orderId is a simple type, so even on this POST it is read from the query string. The
        /// action returns no value, so success is an empty 200 response and failures surface only
        /// as exceptions.
        /// </summary>
        [HttpPost]
        [Route("ManualSyncOrderData")]
        [OptSignature(OptName = "手动同步订单")]
        public async Task ManualSyncOrderData(Guid? orderId)
        {
            await Service.ManualSyncOrderData(orderId);
        }


        /// <summary>
        /// 手动同步付款记录
        /// </summary>
        [HttpPost]
        [Route("ManualSyncOrderPaymentRecords")]
        [OptSignature(OptName = "手动同步付款记录")]
        public async Task ManualSyncOrderPaymentRecords(PaymentsInputDto dto)
        {
            await Service.ManualSyncOrderPaymentRecords(dto);
        }

        [HttpPost]
        [Route("MergeOrder")]
        [OptSignature(OptName = "合并订单")]
        public string MergeOrder(MergeOrderInputDto dto)
        {
            return Service.MergeOrder(dto);
        }

        [HttpPost]
        [Route("AddOrderLine")]
        [OptSignature(OptName = "新增销售明细")]
        public async Task<string> AddOrderLine(AddOrderLineInputDto dto)
        {
            return await Service.AddOrderLine(dto);
        }

        /// <summary>
        /// The order id comes from the path segment, and the TemplateMessage the service builds is
        /// serialized as the response. Nothing here links this call to NotifyDelivery, which takes
        /// its own ConfirmDeliveryInputDto.
        /// </summary>
        [HttpPost]
        [Route("PreviewDelivery/{orderId}")]
        [OptSignature(OptName = "预览通知发货邮件")]
        public TemplateMessage PreviewDelivery(Guid? orderId) { return Service.PreviewDelivery(orderId); }

        [HttpPost]
        [Route("UpdateDeliveryAttachment")]
        [OptSignature(OptName = "更新订单发货附件")]
        public bool UpdateDeliveryAttachment(UpdateDeliveryAttachInputDto dto) 
        {  
           return Service.UpdateDeliveryAttachment(dto);
        }

        [HttpPost]
        [Route("NotifyDelivery")]
        [OptSignature(OptName = "确认发送通知发货邮件")]
        public async Task<string> NotifyDelivery(ConfirmDeliveryInputDto dto) 
        { 
            return await Service.NotifyDelivery(dto); 
        }

        [HttpPost]
        [Route("PreviewOrder/{orderId}")]
        [OptSignature(OptName = "预览重发下单邮件")]
        public TemplateMessage PreviewOrder(Guid? orderId) { return Service.PreviewOrder(orderId); }

        [HttpPost]
        [Route("ResendOrder")]
        [OptSignature(OptName = "重发下单邮件")]
        public async Task<string> ResendOrder(ConfirmDeliveryInputDto dto)
        {
            return await Service.ResendOrder(dto);
        }

        /// <summary>
        /// The key is orderID; model binding matches names case-insensitively, so any casing of it
        /// works.
        /// </summary>
        [HttpPost]
        [Route("CopyOrder")]
        [OptSignature(OptName = "复制订单")]
        public async Task<string> CopyOrder(Guid? orderID) { return await Service.CopyOrder(orderID); }

        [HttpPost]
        [Route("SaveFollowRecord")]
        [OptSignature(OptName = "保存跟踪记录")]
        public string SaveFollowRecord(FollowRecord model)
        {
            return _followRecordService.SaveFollowRecord(model);
        }

        [HttpGet]
        [Route("GetFollowRecord")]
        [OptSignature(OptName = "保存跟踪记录")]
        public List<FollowRecord> GetFollowRecord(Guid? orderId)
        {
            return Service.GetFollowRecord(orderId);
        }

        [HttpPost]
        [Route("UpdateFollowState")]
        [OptSignature(OptName = "更新跟进状态")]
        public async Task<string> UpdateFollowState(OrderFollowStateDto dto)
        {
            return await Service.UpdateFollowState(dto);
        }

        /// <summary>
        /// Follow records are addressed by an int? from the path, unlike the Guid ids used for
        /// orders and bank accounts.
        /// </summary>
        [HttpDelete]
        [Route("DeleteFollowRecord/{id}")]
        [OptSignature(OptName = "删除跟踪记录")]
        public string DeleteFollowRecord(int? id)
        {
            return _followRecordService.DeleteFollowRecord(id);
        }

        [HttpPost]
        [Route("MoveSalerOfOrder")]
        [OptSignature(OptName = "转移销售单销售员")]
        public async Task<string> MoveSalerOfOrder(MoveSalerDto dto)
        {
            return await Service.MoveSalerOfOrder(dto);
        }
        /// <summary>
        /// The route is Cancel but the service method is OrderCancel; Refund maps to OrderRefund in
        /// the same way.
        /// </summary>
        [HttpPost]
        [Route("Cancel")]
        [OptSignature(OptName = "订单取消")]
        public async Task<string> Cancel(OrderCancelDto dto)
        {
            return await Service.OrderCancel(dto);
        }
        [HttpPost]
        [Route("Refund")]
        [OptSignature(OptName = "订单退款")]
        public async Task<string> Refund(OrderRefundDto dto)
        {
            return await Service.OrderRefund(dto);
        }

        [HttpPost]
        [Route("Transfer")]
        [OptSignature(OptName = "线上单转线下")]
        public async Task<string> Transfer(TransferDto dto)
        {
            return await Service.Transfer(dto);
        }

        /// <summary>
        /// The URL comes from the explicit Route, api/Order/TestSalesData, so the method name
        /// GetSalesAnalysisReport plays no part in routing.
        /// </summary>
        [HttpPost]
        [Route("TestSalesData")]
        [OptSignature(OptName = "生成测试销售数据")]
        public async Task<string> GetSalesAnalysisReport()
        {
            return await Service.TestSalesData();
        }

        #region 售后单
        /// <summary>
        /// Unlike every other action in this controller, the after-sales actions carry no
        /// OptSignature attribute.
        /// </summary>
        [HttpPost]
        [Route("AddAfterSales")]
        public async Task<string> AddAfterSales(AddAfterSalesDto dto)
        {
            return await Service.AddAfterSalesAsync(dto);
        }
        [HttpPost]
        [Route("UpdateAfterSales")]
        public async Task<string> UpdateAfterSales(UpdateAfterSalesDto dto)
        {
            return await Service.UpdateAfterSalesAsync(dto);
        }
        /// <summary>
        /// This DELETE reads its id from the query string because the template has no {id} segment.
        /// </summary>
        [HttpDelete]
        [Route("CancelAfterSales")]
        public async Task<string> CancelAfterSales(Guid? id)
        {
            return await Service.CancelAfterSalesAsync(id);
        }
        /// <summary>
        /// The literal route keeps the Async suffix, so the URL is api/Order/GetAfterSalesAsync
        /// whatever action name MVC derives.
        /// </summary>
        [HttpGet]
        [Route("GetAfterSalesAsync")]
        public async Task<AfterSalesModel> GetAfterSalesAsync(Guid? id)
        {
            return await Service.GetAfterSalesAsync(id);
        }
        [HttpGet]
        [Route("GetAfterSalesPageList")]
        public async Task<PageResult<AfterSales>> GetAfterSalesPageList([FromQuery] GetAfterSalesPageListDto dto)
        {
            return await Service.GetAfterSalesPageListAsync(dto);
        }
        #endregion
    }
}
