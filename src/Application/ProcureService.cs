/*
 * Runs the purchasing side of sales. Inquiry quotes go to a buyer as a PurchaseQuote with
 * PurchaseQuoteBom lines, and the buyer fills prices through the update methods and submits them
 * with QuoteAsync. The Pending query works out, from sales order lines minus what earlier purchase
 * order lines already cover, how much is still to buy. AddPurchaseOrderAsync turns part of that
 * into a PurchaseOrder. UpdatePurchaseOrderAsync then records receipts against its lines. Methods
 * return an empty string on success and a message otherwise.
 */
namespace Valrelio.Application;

/// <summary>采购：发给采购员的询价单与报价、待采购明细、请购单</summary>
public class ProcureService : BaseService
{
    /// <summary>
    /// These are PurchaseQuote.State codes. NewQuote starts every quote at Dispatched, QuoteAsync
    /// moves it to QuoteSubmitted, and SetState writes NoStockState or QuoteCancelled.
    /// </summary>
    public const int Dispatched = 0, QuoteSubmitted = 1, NoStockState = 2, QuoteCancelled = 3;

    public async Task<string> NoticeCheckPriceAsync(NoticeProcureDto dto)
    {
        // Ids that match no detail are dropped. When none match, the method returns before the
        // buyer is checked.
        var lines = Db.Set<BomDetail>().Where(d => dto.BDIDs.Contains(d.BDID)).ToList();
        if (lines.Count == 0) return "请选择询价明细";
        // Kind 0 marks a quote built from RFQ detail lines. NoticeStockAsync below uses kind 1 for
        // a single part.
        return NewQuote(0, dto.BuyerID, dto.Remark, lines.Select(d => new PurchaseQuoteBom { PartNo = d.PartNo, Manufacturer = d.Manufacturer, RequiredQty = d.Quantity }));
    }

    public async Task<string> NoticeStockAsync(ProcureStockDto dto) =>
        NewQuote(1, dto.BuyerID, dto.Remark, [new PurchaseQuoteBom { PartNo = dto.PartNo, Manufacturer = dto.Manufacturer, RequiredQty = dto.Qty }]);

    /// <summary>新建派给采购员的询价单及其物料行</summary>
    string NewQuote(int kind, Guid? buyerID, string remark, IEnumerable<PurchaseQuoteBom> boms)
    {
        // The buyer is checked before anything is saved, so an unknown buyer leaves no quote
        // behind.
        if (Get<AdminUser>(buyerID) == null) return "采购员不存在";
        // The quote number is PQ followed by the local time down to milliseconds.
        var id = (Guid)Save(new PurchaseQuote { QuoteNo = "PQ" + DateTime.Now.ToString("yyyyMMddHHmmssfff"), Kind = kind, BuyerID = buyerID, State = Dispatched, Remark = remark });
        foreach (var bom in boms)
        {
            // Each line is linked to the quote id just saved, so the quote must be saved before
            // its lines.
            bom.QuoteID = id;
            Save(bom);
        }
        return "";
    }

    public async Task<PageResult<PurchaseQuote>> GetPurchaseQuotePageAsync(PurchaseQuotePageDto dto) =>
        Db.Set<PurchaseQuote>().Where(q => (string.IsNullOrEmpty(dto.QuoteNo) || q.QuoteNo.Contains(dto.QuoteNo)) && (dto.State == null || q.State == dto.State) && (dto.BuyerID == null || q.BuyerID == dto.BuyerID))
            .OrderByDescending(q => q.CreateTime).ToPageResult(dto);

    public async Task<PageResult<PurchaseQuoteBom>> GetPurchaseQuoteBomPageAsync(PurchaseQuoteBomPageDto dto) =>
        Db.Set<PurchaseQuoteBom>().Where(b => (dto.QuoteID == null || b.QuoteID == dto.QuoteID) && (string.IsNullOrEmpty(dto.PartNo) || b.PartNo.Contains(dto.PartNo))).OrderBy(b => b.PartNo).ToPageResult(dto);

    public async Task<PurchaseQuote> GetQuoteByIdAsync(Guid? id) => Get<PurchaseQuote>(id);

    public async Task<string> UpdateQuoteAsync(UpdateQuoteBomDto dto) => await BulkUpdateQuoteAsync([dto], false);
    public async Task<string> BulkUpdateQuoteAsync(List<UpdateQuoteBomDto> dto) => await BulkUpdateQuoteAsync(dto, true);

    /// <summary>校验后写入报价；批量时须一次填完询价单的全部物料行</summary>
    async Task<string> BulkUpdateQuoteAsync(List<UpdateQuoteBomDto> list, bool wholeQuote)
    {
        // Each DTO is resolved to its stored line by ID. One unknown ID rejects the whole batch
        // before anything changes.
        var boms = list.Select(d => Get<PurchaseQuoteBom>(d.ID)).ToList();
        if (boms.Any(b => b == null)) return "物料不存在";
        foreach (var quoteId in boms.Select(b => b.QuoteID).Distinct())
        {
            if (!DispatchedToMe(Get<PurchaseQuote>(quoteId))) return "状态不是已派单给自己的单据，不允许报价";
            // In bulk mode every line of each quote must be submitted together. For example, a
            // quote with 3 stored lines and only 2 submitted is rejected.
            if (wholeQuote && Db.Set<PurchaseQuoteBom>().Count(b => b.QuoteID == quoteId) != boms.Count(b => b.QuoteID == quoteId)) return "物料个数与询价单个数不符合";
        }
        // Each DTO is checked against its own line in list order. The first non-empty message is
        // returned, and FirstOrDefault gives null when every row passes.
        var error = list.Zip(boms).Select(x => Check(x.First, x.Second)).FirstOrDefault(e => e != "");
        if (error != null) return error;
        // Values are mapped only after all rows pass. A single SaveChanges then writes them, so a
        // rejected batch applies no DTO values here.
        list.Zip(boms).ToList().ForEach(x => Map(x.First, x.Second));
        Db.SaveChanges();
        return "";
    }

    /// <summary>
    /// The pattern rejects a null quote. The quote must still be Dispatched and belong to the
    /// signed-in user.
    /// </summary>
    bool DispatchedToMe(PurchaseQuote quote) => quote is { State: Dispatched } && quote.BuyerID == Authenticator.CurrentUser?.ID;

    /// <summary>报价的各项规则，返回第一条不满足的提示</summary>
    static string Check(UpdateQuoteBomDto d, PurchaseQuoteBom bom) =>
        d.OwedQty is null or < 0 || d.OwedQty > bom.RequiredQty ? "欠货数不正确"
        : d.QuoteDate?.Date > DateTime.Today ? "报单日期不能大于今天"
        : d.SuggestPrice == null ? "建议进价不能为空"
        : d.SuggestPrice <= 0 ? "建议进价必须大于0"
        : d.FreightRatio == null ? "运费比例不能为空"
        : d.FreightRatio <= 0 ? "运费比例必须大于0"
        : d.DeliveryDays == null ? "交期不能为空"
        : d.DeliveryDays <= 0 ? "交期必须是正整数"
        : d.Qty is null or <= 0 ? "数量不正确"
        : d.UnitPrice is null or <= 0 ? "单价不正确"
        : d.Subtotal != Math.Round(d.Qty.Value * d.UnitPrice.Value, 2) ? "小计金额不正确"
        : d.RebateRatio == null ? "返点比例不能为空"
        : d.RebateRatio is < 0 or > 100 ? "返点比例不正确"
        : d.RebateAmount != Math.Round(d.Subtotal.Value * d.RebateRatio.Value / 100, 2) ? "返点金额不正确"
        : "";

    /// <summary>提交报价：物料行都已填报价的询价单标为已报价</summary>
    public async Task<string> QuoteAsync(List<Guid?> ids)
    {
        // A null list is treated as empty, and the method then only calls SaveChanges. A missing
        // id gives a null quote, which DispatchedToMe rejects.
        foreach (var quote in (ids ?? []).Select(id => Get<PurchaseQuote>(id)))
        {
            if (!DispatchedToMe(quote)) return "状态不是已派单给自己的单据，不允许报价";
            // A quote counts as complete only when none of its lines still has a null UnitPrice.
            if (Db.Set<PurchaseQuoteBom>().Any(b => b.QuoteID == quote.ID && b.UnitPrice == null)) return "报价未填写完整";
            quote.State = QuoteSubmitted;
        }
        Db.SaveChanges();
        return "";
    }

    public async Task<string> NoStockAsync(Guid? id) => SetState(id, NoStockState);
    public async Task<string> CancelPurchaseQuoteAsync(CancelPurchaseQuoteDto dto) => SetState(dto.ID, QuoteCancelled, dto.Reason);

    string SetState(Guid? id, int state, string remark = null)
    {
        // The state is set whatever the current state or owner is. A null remark keeps the
        // existing remark.
        if (Get<PurchaseQuote>(id) is not { } quote) return "记录不存在";
        (quote.State, quote.Remark) = (state, remark ?? quote.Remark);
        Db.SaveChanges();
        return "";
    }

    /// <summary>未取消销售单中还没有全部采购的明细</summary>
    IQueryable<PurchasePending> Pending => from line in Db.Set<SalesOrderLine>()
                                           join order in Db.Set<SalesOrder>() on line.OrderID equals order.ID
                                           where order.State != OrderService.Cancelled
                                           let purchased = Db.Set<PurchaseOrderBom>().Where(b => b.OrderLineID == line.ID).Sum(b => (int?)b.Qty) ?? 0
                                           where purchased < line.Qty
                                           orderby order.CreateTime descending, line.PartNo
                                           select new PurchasePending { OrderLineID = line.ID, OrderID = order.ID, OrderNo = order.OrderNo, PartNo = line.PartNo, Qty = line.Qty, PurchasedQty = purchased, PendingQty = line.Qty - purchased };

    public async Task<PageResult<PurchasePending>> GetPurchasePendingPageAsync(GetPurchasePendingPageDto dto) =>
        Pending.Where(p => (string.IsNullOrEmpty(dto.PartNo) || p.PartNo.Contains(dto.PartNo)) && (string.IsNullOrEmpty(dto.OrderNo) || p.OrderNo.Contains(dto.OrderNo))).ToPageResult(dto);

    /// <summary>用待采购明细生成请购单（可只买一部分，余下仍待采购），返回请购单 ID</summary>
    public async Task<Guid?> AddPurchaseOrderAsync(AddPurchaseOrderDto dto)
    {
        // A line that is already fully bought, or whose order is cancelled, has no Pending row, so
        // its pair holds null.
        var pending = dto.Lines.Select(l => (line: l, pending: Pending.FirstOrDefault(p => p.OrderLineID == l.OrderLineID))).ToList();
        // Returns null and saves nothing if the request is empty or any line is unknown, not
        // positive, or above what is still pending. For example, PendingQty 3 with a request of 4
        // is refused.
        if (pending.Count == 0 || pending.Any(p => p.pending == null || p.line.Qty <= 0 || p.line.Qty > p.pending.PendingQty)) return null;
        // The purchase number is PO plus a millisecond timestamp. Each line takes its PartNo from
        // the pending row and its quantity and price from the request.
        var id = (Guid)Save(new PurchaseOrder { PurchaseNo = "PO" + DateTime.Now.ToString("yyyyMMddHHmmssfff"), SupplierID = dto.SupplierID, Remark = dto.Remark });
        pending.ForEach(p => Save(new PurchaseOrderBom { PurchaseOrderID = id, OrderLineID = p.line.OrderLineID, PartNo = p.pending.PartNo, Qty = p.line.Qty, UnitPrice = p.line.UnitPrice }));
        return id;
    }

    public async Task<PageResult<PurchaseOrder>> GetPurchaseOrderPageAsync(GetPurchaseOrderPageDto dto) =>
        Db.Set<PurchaseOrder>().Where(o => (string.IsNullOrEmpty(dto.PurchaseNo) || o.PurchaseNo.Contains(dto.PurchaseNo)) && (dto.SupplierID == null || o.SupplierID == dto.SupplierID) && (dto.State == null || o.State == dto.State))
            .OrderByDescending(o => o.CreateTime).ToPageResult(dto);

    public async Task<PurchaseOrder> GetPurchaseOrderByIdAsync(Guid? id) => Get<PurchaseOrder>(id);

    /// <summary>更新供应商、备注和收货数量；全部收齐时标为已收货</summary>
    public async Task<string> UpdatePurchaseOrderAsync(UpdatePurchaseOrderDto dto)
    {
        if (Get<PurchaseOrder>(dto.ID) is not { } order) return "记录不存在";
        (order.SupplierID, order.Remark) = (dto.SupplierID ?? order.SupplierID, dto.Remark ?? order.Remark);
        var boms = Db.Set<PurchaseOrderBom>().Where(b => b.PurchaseOrderID == order.ID).ToList();
        foreach (var receipt in dto.Receipts)
        {
            // Each receipt must name a line of this order, with ReceivedQty between 0 and that
            // line's Qty.
            if (boms.FirstOrDefault(b => b.ID == receipt.ID) is not { } bom || receipt.ReceivedQty < 0 || receipt.ReceivedQty > bom.Qty) return "收货数量不正确";
            bom.ReceivedQty = receipt.ReceivedQty;
        }
        // State is worked out again on every update. It is 1 only when every line has received at
        // least its Qty, so lowering a receipt sets it back to 0, and an order with no lines
        // counts as 1.
        order.State = boms.All(b => b.ReceivedQty >= b.Qty) ? 1 : 0;
        Db.SaveChanges();
        return "";
    }

    /// <summary>
    /// Lists purchase order lines whose received quantity is still below the ordered quantity.
    /// </summary>
    public async Task<PageResult<PurchaseOrderBom>> GetPurchasePendingReceiptPageAsync(GetPurchasePendingReceiptPageDto dto) =>
        Db.Set<PurchaseOrderBom>().Where(b => b.ReceivedQty < b.Qty && (dto.PurchaseOrderID == null || b.PurchaseOrderID == dto.PurchaseOrderID) && (string.IsNullOrEmpty(dto.PartNo) || b.PartNo.Contains(dto.PartNo)))
            .OrderByDescending(b => b.CreateTime).ToPageResult(dto);
}
