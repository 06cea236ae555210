/*
 * Defines the request-for-quote side: a quote request with its material rows, the inputs for
 * quoting, marking stock and moving bills, daily and per-saler statistics, and the shapes
 * exchanged with the mall. BomDetail rows point to their request through BMID, the same Guid that
 * keys BomMaster. BomUpdateInputDto and the ErpToMall types reuse the stored records by
 * inheritance, so any field added to BomMaster or SalesOrderEx also appears in them.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>询价单（需求）。State：0 待报价，1 已报价，2 已生成订单，3 已作废</summary>
public class BomMaster : ICompanyOwned
{
    /// <summary>
    /// The key is named BMID rather than ID, unlike SalesOrder.
    /// </summary>
    [Key] public Guid BMID { get; set; }
    public string BomNo { get; set; }
    public Guid? CompanyID { get; set; }
    public Guid? OriginalCompanyID { get; set; }
    public Guid? SalerID { get; set; }
    public string ContactName { get; set; }
    public string Email { get; set; }
    public int State { get; set; }
    public bool IsOnline { get; set; }
    public int FollowState { get; set; }
    public string QuoteAttachment { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>BOM 明细（询价单的物料行）；State 1 为已作废，InStock 为是否有货，QuotePrice 为报价</summary>
public class BomDetail
{
    [Key] public Guid BDID { get; set; }
    public Guid BMID { get; set; }
    public string PartNo { get; set; }
    public string Manufacturer { get; set; }
    /// <summary>
    /// Quantity is an int. TargetPrice and QuotePrice are nullable, so a row can lack either one.
    /// </summary>
    public int Quantity { get; set; }
    public decimal? TargetPrice { get; set; }
    public decimal? QuotePrice { get; set; }
    /// <summary>
    /// InStock is a nullable bool with three states. MarkStockInputDto carries one value for it
    /// together with a list of BDIDs.
    /// </summary>
    public bool? InStock { get; set; }
    /// <summary>
    /// Quoted is a separate non-nullable flag, so it is not implied by QuotePrice being set.
    /// </summary>
    public bool Quoted { get; set; }
    public int State { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

public class BomQuery : PageQuery
{
    public Guid? BMID { get; set; }
    public string BomNo { get; set; }
    public Guid? CompanyID { get; set; }
    public Guid? SalerID { get; set; }
    public int? State { get; set; }
    public DateTime? StartTime { get; set; }
    public DateTime? EndTime { get; set; }
}

public class BomDetailOutputDto : BomDetail { public string BomNo { get; set; } }
/// <summary>询价单及其明细，查看与保存共用</summary>
public class BomUpdateInputDto : BomMaster { public List<BomDetail> Details { get; set; } = new(); }
public class RFQFollowStateDto { public Guid BMID { get; set; } public int FollowState { get; set; } }
public class MarkStockInputDto { public List<Guid> BDIDs { get; set; } = new(); public bool InStock { get; set; } }
public class UpdateQuoteAttachmentInputDto { public Guid BMID { get; set; } public string Attachment { get; set; } }
public class PreviewQuoteInputDto { public Guid BMID { get; set; } }
/// <summary>
/// SureQuoteInputDto and SureQuoteOffLineDto add nothing to PreviewQuoteInputDto. They carry only
/// BMID and give each action its own type name.
/// </summary>
public class SureQuoteInputDto : PreviewQuoteInputDto { }
public class SureQuoteOffLineDto : PreviewQuoteInputDto { }
public class BomDetailIDto { public List<Guid> BDIDs { get; set; } = new(); }
public class BomTransferDto { public Guid BMID { get; set; } }

/// <summary>每天的询价单数和明细数</summary>
public class BomDataModel { public string Date { get; set; } public int RfqCount { get; set; } public int DetailCount { get; set; } }
/// <summary>
/// Key is a string, so the same item can hold either a day or a part number, depending on which
/// statistic it belongs to.
/// </summary>
public class StatisticItem { public string Key { get; set; } public int Count { get; set; } }
/// <summary>无货统计：Total 为无货明细数，Items 为各天或各料号的计数</summary>
public class ErpRfqStatistic { public int Total { get; set; } public List<StatisticItem> Items { get; set; } }
public class StatisticSettingDto { public string Name { get; set; } public string Value { get; set; } }
public class RfqStatisticQueryParam : PageQuery { public DateTime? StartTime { get; set; } public DateTime? EndTime { get; set; } }
/// <summary>业务员的询价统计</summary>
public class RfqStatisticListItemDto { public string SalerName { get; set; } public int RfqCount { get; set; } public int QuotedCount { get; set; } public int OrderedCount { get; set; } }
public class DailyInquirieDto { public DateTime? StartTime { get; set; } public DateTime? EndTime { get; set; } }
/// <summary>某天的询价单数及占区间总数的比例</summary>
public class DailyInquirieViewModel { public string Date { get; set; } public int Count { get; set; } public decimal Share { get; set; } }
public class DailyExDto { public DateTime? Date { get; set; } }
/// <summary>某天的异常：按异常首行归并，含次数和最后一次时间</summary>
public class DaliyExceptionViewModel { public string Message { get; set; } public int Count { get; set; } public DateTime LastTime { get; set; } }

/// <summary>
/// These subclasses add no members. They only give the mall exchange its own type names while
/// keeping the inherited shape.
/// </summary>
public class ErpToMallBomMaster : BomUpdateInputDto { }
public class ErpToMallSalesOrder : SalesOrderEx { }
public class ErpToMallCustomer { public Guid CompanyID { get; set; } public Guid? SalerID { get; set; } }
public class ErpToMallExchangeRate { public List<ExchangeRate> Rates { get; set; } = new(); }
/// <summary>
/// State is a bool here, unlike the int State codes on the stored records.
/// </summary>
public class ResultDataModel { public bool State { get; set; } public string Message { get; set; } }
