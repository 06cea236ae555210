/*
 * Defines the purchasing side: quote requests sent to buyers with their material rows, sales-order
 * lines waiting to be bought, purchase orders with their rows and receipts, and suppliers with
 * their contacts. Quote rows point to their request through QuoteID. Purchase rows point both to
 * their purchase order and, through OrderLineID, to the sales-order line they fill. Contacts point
 * to a supplier through SupplierID. All of these links are plain Guids. The Add input types leave
 * out the keys and timestamps that the stored records carry.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>发给采购员的询价单；Kind 0 询价格，1 询库存；State 0 已派单，1 已报价，2 无货，3 已取消</summary>
public class PurchaseQuote
{
    [Key] public Guid ID { get; set; }
    public string QuoteNo { get; set; }
    /// <summary>
    /// Kind and State are plain ints, so nothing here limits them to the codes listed above.
    /// </summary>
    public int Kind { get; set; }
    public Guid? BuyerID { get; set; }
    public int State { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>询价单的物料行及采购员的报价；比例以百分数计</summary>
public class PurchaseQuoteBom
{
    [Key] public Guid ID { get; set; }
    public Guid QuoteID { get; set; }
    public string PartNo { get; set; }
    public string Manufacturer { get; set; }
    public int RequiredQty { get; set; }
    /// <summary>
    /// Every quote field from OwedQty onward is nullable, so a row can sit with no quote filled in.
    /// </summary>
    public int? OwedQty { get; set; }
    public DateTime? QuoteDate { get; set; }
    public decimal? SuggestPrice { get; set; }
    /// <summary>
    /// Ratios are whole percentages, so a FreightRatio of 5 means five percent, not 0.05.
    /// </summary>
    public decimal? FreightRatio { get; set; }
    public int? DeliveryDays { get; set; }
    public int? Qty { get; set; }
    public decimal? UnitPrice { get; set; }
    /// <summary>
    /// Subtotal and RebateAmount are stored, not derived in this type from Qty, UnitPrice or
    /// RebateRatio.
    /// </summary>
    public decimal? Subtotal { get; set; }
    public decimal? RebateRatio { get; set; }
    public decimal? RebateAmount { get; set; }
}

/// <summary>把询价单明细 BDIDs 派给采购员 BuyerID 询价</summary>
public class NoticeProcureDto { public Guid? BuyerID { get; set; } public List<Guid> BDIDs { get; set; } = new(); public string Remark { get; set; } }
/// <summary>向采购员 BuyerID 询一个料号的库存</summary>
public class ProcureStockDto { public Guid? BuyerID { get; set; } public string PartNo { get; set; } public string Manufacturer { get; set; } public int Qty { get; set; } public string Remark { get; set; } }
public class PurchaseQuotePageDto : PageQuery { public string QuoteNo { get; set; } public int? State { get; set; } public Guid? BuyerID { get; set; } }
public class PurchaseQuoteBomPageDto : PageQuery { public Guid? QuoteID { get; set; } public string PartNo { get; set; } }

public class UpdateQuoteBomDto
{
    /// <summary>
    /// Carries the row ID and the quote fields only. QuoteID, PartNo, Manufacturer and RequiredQty
    /// are absent, so this shape cannot change them.
    /// </summary>
    public Guid ID { get; set; }
    public int? OwedQty { get; set; }
    public DateTime? QuoteDate { get; set; }
    public decimal? SuggestPrice { get; set; }
    public decimal? FreightRatio { get; set; }
    public int? DeliveryDays { get; set; }
    public int? Qty { get; set; }
    public decimal? UnitPrice { get; set; }
    public decimal? Subtotal { get; set; }
    public decimal? RebateRatio { get; set; }
    public decimal? RebateAmount { get; set; }
}

public class CancelPurchaseQuoteDto { public Guid ID { get; set; } public string Reason { get; set; } }

/// <summary>待采购的销售单明细</summary>
public class PurchasePending
{
    /// <summary>
    /// OrderLineID identifies the sales-order line. OrderID and OrderNo repeat the identity of that
    /// line's order on each row.
    /// </summary>
    public Guid OrderLineID { get; set; }
    public Guid OrderID { get; set; }
    public string OrderNo { get; set; }
    public string PartNo { get; set; }
    public int Qty { get; set; }
    public int PurchasedQty { get; set; }
    /// <summary>
    /// The three counts are stored separately, and nothing in this type ties PendingQty to Qty and
    /// PurchasedQty.
    /// </summary>
    public int PendingQty { get; set; }
}

public class GetPurchasePendingPageDto : PageQuery { public string PartNo { get; set; } public string OrderNo { get; set; } }
/// <summary>
/// UnitPrice is nullable, so a line can be sent without a price.
/// </summary>
public class AddPurchaseOrderLine { public Guid OrderLineID { get; set; } public int Qty { get; set; } public decimal? UnitPrice { get; set; } }
/// <summary>
/// Lines starts as an empty list, and SupplierID is nullable.
/// </summary>
public class AddPurchaseOrderDto { public Guid? SupplierID { get; set; } public string Remark { get; set; } public List<AddPurchaseOrderLine> Lines { get; set; } = new(); }

/// <summary>请购单（采购订单）；State 0 待收货，1 已收货</summary>
public class PurchaseOrder
{
    [Key] public Guid ID { get; set; }
    public string PurchaseNo { get; set; }
    public Guid? SupplierID { get; set; }
    public int State { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

public class PurchaseOrderBom
{
    [Key] public Guid ID { get; set; }
    public Guid PurchaseOrderID { get; set; }
    /// <summary>
    /// OrderLineID ties each purchase row back to the sales-order line it was bought for.
    /// </summary>
    public Guid OrderLineID { get; set; }
    public string PartNo { get; set; }
    public int Qty { get; set; }
    /// <summary>
    /// ReceivedQty is kept beside Qty. PurchaseOrderReceipt carries a new value for it, keyed by
    /// the row ID.
    /// </summary>
    public int ReceivedQty { get; set; }
    public decimal? UnitPrice { get; set; }
    public DateTime CreateTime { get; set; }
}

public class GetPurchaseOrderPageDto : PageQuery { public string PurchaseNo { get; set; } public Guid? SupplierID { get; set; } public int? State { get; set; } }
public class PurchaseOrderReceipt { public Guid ID { get; set; } public int ReceivedQty { get; set; } }
/// <summary>
/// Receipts starts as an empty list, so a request can change the supplier and remark without
/// listing any receipts.
/// </summary>
public class UpdatePurchaseOrderDto { public Guid ID { get; set; } public Guid? SupplierID { get; set; } public string Remark { get; set; } public List<PurchaseOrderReceipt> Receipts { get; set; } = new(); }
public class GetPurchasePendingReceiptPageDto : PageQuery { public Guid? PurchaseOrderID { get; set; } public string PartNo { get; set; } }

public class Supplier { [Key] public Guid ID { get; set; } public string Name { get; set; } public string Country { get; set; } public string Remark { get; set; } public DateTime CreateTime { get; set; } }
public class AddSupplierDto { public string Name { get; set; } public string Country { get; set; } public string Remark { get; set; } }
public class UpdateSupplierDto : AddSupplierDto { public Guid ID { get; set; } }
public class GetSupplierPageDto : PageQuery { public string Name { get; set; } }
public class GetSupplierDto { public string Name { get; set; } }

/// <summary>
/// SupplierID is a plain Guid, so a contact is tied to its supplier by value only.
/// </summary>
public class SupplierContact { [Key] public Guid ID { get; set; } public Guid SupplierID { get; set; } public string Name { get; set; } public string Phone { get; set; } public string Email { get; set; } public DateTime CreateTime { get; set; } }
public class AddSupplierContactDto { public Guid SupplierID { get; set; } public string Name { get; set; } public string Phone { get; set; } public string Email { get; set; } }
public class UpdateSupplierContactDto : AddSupplierContactDto { public Guid ID { get; set; } }
