/*
 * Defines the data shapes for sales: orders with their lines, payments, follow-up records,
 * after-sales cases, sales notices and report rows, plus the request and result objects that carry
 * filters and edits for them. Records link to one another only through plain ID properties such as
 * OrderID and BillID, with no navigation properties, so joining them is left to the queries that
 * use these types. Query types extend PageQuery and add nullable filters that a caller may leave
 * unset. Extended types such as SalesOrderEx inherit every stored field and add child lists, so an
 * order can be returned together with its related rows.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity.Dtos.OutputDtos
{
    /// <summary>审核付款单：Approved 为真时通过</summary>
    public class AuditPaymentsViewModel { public Guid PaymentID { get; set; } public bool Approved { get; set; } public string Remark { get; set; } }
}

namespace Valrelio.Entity
{
    /// <summary>
    /// 销售单。State：0 待付款，1 已付款，2 已发货，3 已取消，4 已退款。
    /// TotalAmount = GoodsAmount（明细金额合计）+ Freight + HandlingCharge - Allowance；PaidAmount 为审核通过的付款合计
    /// </summary>
    public class SalesOrder : ICompanyOwned
    {
        /// <summary>
        /// The order's primary key is a Guid, like BomMaster.BMID, so FollowRecord.BillID and
        /// MoveSalerDto.Ids can hold the ID of either kind of bill.
        /// </summary>
        [Key] public Guid ID { get; set; }
        public string OrderNo { get; set; }
        /// <summary>
        /// CompanyID and OriginalCompanyID are both nullable, so an order can be stored with
        /// neither of them set.
        /// </summary>
        public Guid? CompanyID { get; set; }
        public Guid? OriginalCompanyID { get; set; }
        public Guid? SalerID { get; set; }
        /// <summary>
        /// State is stored as a plain int, so nothing in this type keeps it within the five codes
        /// listed above.
        /// </summary>
        public int State { get; set; }
        public bool IsOnline { get; set; }
        public bool IsSample { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// ExchangeRate defaults to 1 rather than the decimal default of 0, so a new order that
        /// never sets a rate still carries a neutral one.
        /// </summary>
        public decimal ExchangeRate { get; set; } = 1;
        public decimal GoodsAmount { get; set; }
        public decimal Freight { get; set; }
        public decimal HandlingCharge { get; set; }
        public decimal Allowance { get; set; }
        /// <summary>
        /// TotalAmount is stored, not computed here. Under the formula above, GoodsAmount 100,
        /// Freight 10, HandlingCharge 5 and Allowance 3 give 112. Changing any of those four leaves
        /// this value unchanged until it is recomputed.
        /// </summary>
        public decimal TotalAmount { get; set; }
        /// <summary>
        /// Under the rule above, an approved payment of 50, a pending one of 30 and a rejected one
        /// of 20 give a PaidAmount of 50.
        /// </summary>
        public decimal PaidAmount { get; set; }
        public decimal RefundAmount { get; set; }
        public string PaymentMethod { get; set; }
        public string ShipmentMethod { get; set; }
        public string ExpressAccount { get; set; }
        public string TrackingNo { get; set; }
        public string DeliveryAttachments { get; set; }
        public int FollowState { get; set; }
        public string Remark { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// A single line of a sales order. OrderID is a plain Guid rather than a navigation property.
    /// ProductID is nullable, so a line can carry a PartNo without any product ID.
    /// </summary>
    public class SalesOrderLine
    {
        [Key] public Guid ID { get; set; }
        public Guid OrderID { get; set; }
        public int? ProductID { get; set; }
        public string PartNo { get; set; }
        public int Qty { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// Amount is stored beside Qty and UnitPrice and is not derived from them in this type.
        /// </summary>
        public decimal Amount { get; set; }
    }

    /// <summary>
    /// Lines starts as an empty list. Payments and FollowRecords stay null until assigned, so code
    /// that reads those two must check for null.
    /// </summary>
    public class SalesOrderEx : SalesOrder
    {
        public List<SalesOrderLine> Lines { get; set; } = new();
        public List<Payments> Payments { get; set; }
        public List<FollowRecord> FollowRecords { get; set; }
    }

    /// <summary>
    /// Each filter is nullable or a string, so a caller can leave any of them unset.
    /// </summary>
    public class SalesOrderQuery : PageQuery
    {
        public string OrderNo { get; set; }
        public Guid? CompanyID { get; set; }
        public Guid? SalerID { get; set; }
        public int? State { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
    }

    /// <summary>付款单；State 0 待审核，1 审核通过，2 审核不通过</summary>
    public class Payments
    {
        [Key] public Guid ID { get; set; }
        public Guid OrderID { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// ActualAmount is kept apart from Amount. ActualAmountDto carries a PaymentID and a new
        /// value for this field only.
        /// </summary>
        public decimal ActualAmount { get; set; }
        public string PaymentMethod { get; set; }
        public int State { get; set; }
        public string Remark { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class PaymentsInputDto { public Guid OrderID { get; set; } }
    public class ActualAmountDto { public Guid PaymentID { get; set; } public decimal ActualAmount { get; set; } }
    /// <summary>
    /// Carries both Currency and ExchangeRate for one order, under the same names as the two
    /// SalesOrder fields.
    /// </summary>
    public class OrderExchangeRateDto { public Guid OrderID { get; set; } public string Currency { get; set; } public decimal ExchangeRate { get; set; } }

    public class BankAccount
    {
        [Key] public Guid ID { get; set; }
        public string BankName { get; set; }
        public string AccountName { get; set; }
        public string AccountNo { get; set; }
        public string Currency { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class BankAccountQuery : PageQuery { public string BankName { get; set; } }

    /// <summary>
    /// OrderIDs starts as an empty list, so it is not null unless a caller assigns null.
    /// </summary>
    public class MergeOrderInputDto { public List<Guid> OrderIDs { get; set; } = new(); }
    /// <summary>
    /// Has the same per-line fields as SalesOrderLine except ID and Amount, plus the OrderID of the
    /// target order.
    /// </summary>
    public class AddOrderLineInputDto { public Guid OrderID { get; set; } public int? ProductID { get; set; } public string PartNo { get; set; } public int Qty { get; set; } public decimal UnitPrice { get; set; } }
    public class UpdateDeliveryAttachInputDto { public Guid OrderID { get; set; } public string Attachments { get; set; } }
    public class ConfirmDeliveryInputDto { public Guid OrderID { get; set; } public string ShipmentMethod { get; set; } public string TrackingNo { get; set; } }

    /// <summary>单据（订单、询价单）的跟进记录</summary>
    public class FollowRecord
    {
        /// <summary>
        /// The key is an int. BillID is a nullable Guid that can hold either a SalesOrder.ID or a
        /// BomMaster.BMID, since both are Guids.
        /// </summary>
        [Key] public int ID { get; set; }
        public Guid? BillID { get; set; }
        public string Remark { get; set; }
        public string UserName { get; set; }
        public DateTime CreateTime { get; set; }
    }

    public class OrderFollowStateDto { public Guid OrderID { get; set; } public int FollowState { get; set; } }
    /// <summary>把 Ids 的单据（订单或询价单）转给业务员 SalerID</summary>
    public class MoveSalerDto { public List<Guid> Ids { get; set; } = new(); public Guid? SalerID { get; set; } }
    public class OrderCancelDto { public Guid OrderID { get; set; } public string Reason { get; set; } }
    public class OrderRefundDto { public Guid OrderID { get; set; } public decimal Amount { get; set; } public string Reason { get; set; } }
    public class TransferDto { public Guid OrderID { get; set; } }

    /// <summary>售后单；State 0 处理中，1 已完成，2 已取消</summary>
    public class AfterSales
    {
        /// <summary>
        /// OrderID ties the case to a sales order by Guid value only.
        /// </summary>
        [Key] public Guid ID { get; set; }
        public Guid OrderID { get; set; }
        public string Reason { get; set; }
        public string Content { get; set; }
        public int State { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// Adds the order's OrderNo to the stored case fields.
    /// </summary>
    public class AfterSalesModel : AfterSales { public string OrderNo { get; set; } }
    public class AddAfterSalesDto { public Guid OrderID { get; set; } public string Reason { get; set; } public string Content { get; set; } }
    /// <summary>
    /// Inherits OrderID, Reason and Content and adds the case ID and State, so one object carries
    /// the whole editable record.
    /// </summary>
    public class UpdateAfterSalesDto : AddAfterSalesDto { public Guid ID { get; set; } public int State { get; set; } }
    public class GetAfterSalesPageListDto : PageQuery { public Guid? OrderID { get; set; } public int? State { get; set; } }

    /// <summary>销售提醒</summary>
    public class SalesNotice
    {
        [Key] public int ID { get; set; }
        public string Title { get; set; }
        public string Content { get; set; }
        public DateTime NoticeTime { get; set; }
        public string UserName { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>
    /// NoticeID is an int, matching the int key of SalesNotice. Each log row keeps its own Content
    /// and UserName.
    /// </summary>
    public class SalesNoticeLog { [Key] public int ID { get; set; } public int NoticeID { get; set; } public string Content { get; set; } public string UserName { get; set; } public DateTime CreateTime { get; set; } }
    /// <summary>
    /// ID is a plain int and defaults to 0 when not set.
    /// </summary>
    public class SaveNoticeDto { public int ID { get; set; } public string Title { get; set; } public string Content { get; set; } public DateTime NoticeTime { get; set; } }
    public class GetNoticeLogPageList : PageQuery { public int? NoticeID { get; set; } }
    public class GetNoticePageList : PageQuery { public string Title { get; set; } }

    /// <summary>销售明细报表的一行：一条订单明细及其订单、付款和跟进记录</summary>
    public class SalesDetailReportModel
    {
        /// <summary>
        /// A flattened row. Order-level fields such as Currency, Freight and TrackingNo repeat on
        /// every line of the same order. FollowRecords is null until assigned.
        /// </summary>
        public DateTime Date { get; set; }
        public string OrderNo { get; set; }
        public string CustomerName { get; set; }
        public string Country { get; set; }
        public string SalesName { get; set; }
        public string PartNo { get; set; }
        public int Qty { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Amount { get; set; }
        public string Currency { get; set; }
        public decimal ExchangeRate { get; set; }
        public decimal Freight { get; set; }
        public decimal HandlingCharge { get; set; }
        public decimal Allowance { get; set; }
        public string PaymentMethod { get; set; }
        public decimal ActualAmount { get; set; }
        public string ShipmentMethod { get; set; }
        public string ExpressAccount { get; set; }
        public string TrackingNo { get; set; }
        public string SalesRemarks { get; set; }
        public List<FollowRecord> FollowRecords { get; set; }
    }

    public class SalesDetailReportDto : PageQuery { public DateTime? StartTime { get; set; } public DateTime? EndTime { get; set; } public Guid? SalerID { get; set; } public string OrderNo { get; set; } }

    /// <summary>导入的每日询盘数</summary>
    public class InquiryFigure { [Key] public int ID { get; set; } public DateTime Date { get; set; } public int Count { get; set; } }
    /// <summary>导入的每日线上订单数与金额</summary>
    public class OnlineOrderFigure { [Key] public int ID { get; set; } public DateTime Date { get; set; } public int OrderCount { get; set; } public decimal Amount { get; set; } }
    /// <summary>
    /// Both bounds are nullable, so either end of the date range may be left unset.
    /// </summary>
    public class ReportDateDto { public DateTime? StartTime { get; set; } public DateTime? EndTime { get; set; } }
    public class InquiryViewModel { public int Total { get; set; } public List<InquiryFigure> Items { get; set; } }
    /// <summary>
    /// The totals are held beside the Items list rather than computed from it in this type.
    /// TotalOrders is an int and TotalAmount is a decimal.
    /// </summary>
    public class OnlineOrderViewModel { public int TotalOrders { get; set; } public decimal TotalAmount { get; set; } public List<OnlineOrderFigure> Items { get; set; } }

    public class SalesAnalysisReportDto { public DateTime? StartTime { get; set; } public DateTime? EndTime { get; set; } public Guid? SalerID { get; set; } }
    /// <summary>
    /// Key is a string, so the same item shape serves the saler, month and country groupings of
    /// SalesAnalysisData.
    /// </summary>
    public class SalesAnalysisItem { public string Key { get; set; } public int OrderCount { get; set; } public decimal Amount { get; set; } }
    /// <summary>未取消订单按业务员、月份、国家的汇总</summary>
    public class SalesAnalysisData { public List<SalesAnalysisItem> BySaler { get; set; } public List<SalesAnalysisItem> ByMonth { get; set; } public List<SalesAnalysisItem> ByCountry { get; set; } }
}
