/*
 * Manages sales orders through the integer State values declared below. Recompute derives the
 * money totals from the lines and charges, and the paths that change lines or charges call it
 * before saving. AuditPayments moves an order between Unpaid and Paid, and NotifyDelivery marks it
 * Shipped. Cancel, refund, transfer, saler and follow-state changes go through Change, which saves
 * and can write a business log. Erp and MessageTemplateService are set as properties and used for
 * sync and mail.
 */
using Valrelio.Entity.Dtos.OutputDtos;

namespace Valrelio.Application;

/// <summary>销售单：明细与金额、付款、银行账户、ERP 同步、合并、发货与订单邮件、跟进、取消退款转单、售后</summary>
public class OrderService : BaseService
{
    /// <summary>
    /// These are the values of SalesOrder.State. Payments use their own codes: 0 when added, 1 when
    /// approved and 2 when rejected.
    /// </summary>
    public const int Unpaid = 0, Paid = 1, Shipped = 2, Cancelled = 3, Refunded = 4;

    public ErpService Erp { get; set; }
    public LogService LogService { get; set; }
    public MessageTemplateService MessageTemplateService { get; set; }

    /// <summary>
    /// Each filter applies only when it is set. StartTime and EndTime bound CreateTime inclusively.
    /// </summary>
    public PageResult<SalesOrderEx> GetOrderPageList(SalesOrderQuery query) =>
        MapPage<SalesOrder, SalesOrderEx>(Db.Set<SalesOrder>().Where(o => (string.IsNullOrEmpty(query.OrderNo) || o.OrderNo.Contains(query.OrderNo)) && (query.CompanyID == null || o.CompanyID == query.CompanyID)
            && (query.SalerID == null || o.SalerID == query.SalerID) && (query.State == null || o.State == query.State) && (query.StartTime == null || o.CreateTime >= query.StartTime) && (query.EndTime == null || o.CreateTime <= query.EndTime))
            .OrderByDescending(o => o.CreateTime).ToPageResult(query));

    List<SalesOrderLine> Lines(Guid orderId) => Db.Set<SalesOrderLine>().Where(l => l.OrderID == orderId).OrderBy(l => l.PartNo).ToList();

    /// <summary>订单及明细；withRelated 时带付款和跟进记录</summary>
    public SalesOrderEx GetOrderDetail(Guid? orderId, bool withRelated) => Get<SalesOrder>(orderId) is { } order ? Map(order, new SalesOrderEx
    {
        Lines = Lines(order.ID),
        Payments = withRelated ? Db.Set<Payments>().Where(p => p.OrderID == order.ID).OrderBy(p => p.CreateTime).ToList() : null,
        FollowRecords = withRelated ? GetFollowRecord(order.ID) : null
    }) : null;

    /// <summary>按明细、运费、手续费和抵扣重算金额</summary>
    void Recompute(SalesOrder order, IEnumerable<SalesOrderLine> lines)
    {
        // Example: Qty 10 at 1.5 gives 15.00. Math.Round defaults to rounding halves to even, so
        // 0.125 becomes 0.12.
        foreach (var line in lines) line.Amount = Math.Round(line.Qty * line.UnitPrice, 2);
        order.GoodsAmount = lines.Sum(l => l.Amount);
        // Example: goods 15, freight 10, handling 0 and allowance 2 give a total of 23.
        order.TotalAmount = order.GoodsAmount + order.Freight + order.HandlingCharge - order.Allowance;
    }

    /// <summary>保存订单并以提交的明细替换原明细，返回订单 ID</summary>
    public async Task<Guid?> SaveOrder(SalesOrderEx model)
    {
        // An unknown or empty ID produces a new order. The order number is generated only when it
        // is missing, so edits keep the old one.
        var order = Map(model, Get<SalesOrder>(model.ID) ?? new SalesOrder());
        order.OrderNo ??= NewOrderNo();
        Recompute(order, model.Lines);
        var id = (Guid)Save(order);
        // The submitted lines replace every stored line of the order, each with a fresh ID, so
        // line IDs change on every save.
        Replace<SalesOrderLine>(l => l.OrderID == id, model.Lines.Select(l => { (l.ID, l.OrderID) = (Guid.NewGuid(), id); return l; }));
        return id;
    }

    static string NewOrderNo() => "SO" + DateTime.Now.ToString("yyyyMMddHHmmssfff");

    public async Task<string> AddPayments(Payments model)
    {
        if (Get<SalesOrder>(model.OrderID) == null) return "订单不存在";
        // A new payment always starts at 0, whatever the client sent. PaidAmount does not change
        // until the payment is audited.
        model.State = 0;
        Save(model);
        return "";
    }

    public async Task<string> UpdatePayments(Payments model)
    {
        if (Get<Payments>(model.ID) is not { } payment) return "记录不存在";
        if (payment.State == 1) return "已审核的付款不能修改";
        var state = payment.State;
        // The submitted fields are copied, but the stored state is put back, so an edit cannot
        // approve or reject a payment.
        Map(model, payment).State = state;
        Db.SaveChanges();
        return "";
    }

    /// <summary>按新汇率换算订单的单价、运费、手续费和抵扣并重算金额</summary>
    public async Task<string> ChangExchangeRate(OrderExchangeRateDto dto)
    {
        // A zero or negative rate on either side is rejected, which also keeps the division below
        // from dividing by zero.
        if (Get<SalesOrder>(dto.OrderID) is not { } order || dto.ExchangeRate <= 0 || order.ExchangeRate <= 0) return "参数错误";
        // Example: an old rate of 7 and a new rate of 7.2 give a factor of about 1.02857. A unit
        // price of 10 becomes 10.2857 (four decimals) and freight of 20 becomes 20.57. Recompute
        // then rebuilds the line amounts and totals.
        var factor = dto.ExchangeRate / order.ExchangeRate;
        var lines = Lines(order.ID);
        lines.ForEach(l => l.UnitPrice = Math.Round(l.UnitPrice * factor, 4));
        (order.Freight, order.HandlingCharge, order.Allowance) = (Math.Round(order.Freight * factor, 2), Math.Round(order.HandlingCharge * factor, 2), Math.Round(order.Allowance * factor, 2));
        (order.ExchangeRate, order.Currency) = (dto.ExchangeRate, dto.Currency ?? order.Currency);
        Recompute(order, lines);
        Db.SaveChanges();
        return "";
    }

    public async Task<string> SavePaymentActualAmount(ActualAmountDto dto)
    {
        if (Get<Payments>(dto.PaymentID) is not { } payment) return "记录不存在";
        // ActualAmount is written for a payment in any state. PaidAmount is not touched, because
        // it sums Amount.
        payment.ActualAmount = dto.ActualAmount;
        Db.SaveChanges();
        return "";
    }

    /// <summary>审核付款：审核通过的付款计入已付金额，付清的待付款订单标为已付款</summary>
    public async Task<string> AuditPayments(AuditPaymentsViewModel model)
    {
        if (Get<Payments>(model.PaymentID) is not { } payment) return "记录不存在";
        (payment.State, payment.Remark) = (model.Approved ? 1 : 2, model.Remark ?? payment.Remark);
        Db.SaveChanges();
        var order = Get<SalesOrder>(payment.OrderID);
        // PaidAmount is rebuilt from all approved payments of the order rather than adjusted by
        // this one, so rejecting a payment that was approved before lowers it too.
        order.PaidAmount = Db.Set<Payments>().Where(p => p.OrderID == order.ID && p.State == 1).AsEnumerable().Sum(p => p.Amount);
        // Only Unpaid and Paid orders move here. Example: a total of 100 with approved payments of
        // 60 and 40 sums to 100, so the order becomes Paid; rejecting the 40 later drops it back
        // to Unpaid.
        if (order.State is Unpaid or Paid) order.State = order.PaidAmount >= order.TotalAmount ? Paid : Unpaid;
        Db.SaveChanges();
        LogService.AddBusinessOperationLog("Order", order.ID, $"付款审核{(model.Approved ? "通过" : "不通过")}：{payment.Amount}");
        return "";
    }

    public PageResult<BankAccount> GetBankAccountList(BankAccountQuery query) =>
        Db.Set<BankAccount>().Where(b => string.IsNullOrEmpty(query.BankName) || b.BankName.Contains(query.BankName)).OrderByDescending(b => b.CreateTime).ToPageResult(query);

    public BankAccount GetBankAccount(Guid? id) => Get<BankAccount>(id);
    public string DeleteBankAccount(Guid? id) => Delete<BankAccount>(id);
    public Guid? SaveBankAccount(BankAccount model) => (Guid)Save(model);

    /// <summary>把订单（含明细）发送至 ERP；ERP 不接受时抛出异常</summary>
    public async Task ManualSyncOrderData(Guid? orderId) => Sync("/Order", GetOrderDetail(orderId, false) ?? throw new ArgumentException("订单不存在"));

    /// <summary>
    /// Every payment of the order is sent, whatever its state.
    /// </summary>
    public async Task ManualSyncOrderPaymentRecords(PaymentsInputDto dto) => Sync("/OrderPayments", Db.Set<Payments>().Where(p => p.OrderID == dto.OrderID).ToList());

    void Sync(string path, object data)
    {
        var result = Erp.Post(path, data);
        // Any result other than "" counts as an error and is thrown with that text, so callers see
        // the ERP message as an exception.
        if (result != "") throw new InvalidOperationException(result);
    }

    /// <summary>把同一客户的几个订单合并到第一个：明细和付款移过去，其余订单取消</summary>
    public string MergeOrder(MergeOrderInputDto dto)
    {
        // The first ID becomes the target. Every order must exist, be Unpaid and share one
        // CompanyID.
        var orders = dto.OrderIDs.Select(id => Get<SalesOrder>(id)).ToList();
        if (orders.Count < 2 || orders.Any(o => o == null || o.State != Unpaid)) return "只能合并两个以上待付款的订单";
        if (orders.Select(o => o.CompanyID).Distinct().Count() > 1) return "只能合并同一客户的订单";
        var target = orders[0];
        foreach (var order in orders.Skip(1))
        {
            // Lines and payments are moved to the target, not copied. Charges and PaidAmount are
            // added onto the target, and each source order is cancelled with a remark naming the
            // target.
            Db.Set<SalesOrderLine>().Where(l => l.OrderID == order.ID).ToList().ForEach(l => l.OrderID = target.ID);
            Db.Set<Payments>().Where(p => p.OrderID == order.ID).ToList().ForEach(p => p.OrderID = target.ID);
            (target.Freight, target.HandlingCharge, target.Allowance, target.PaidAmount) = (target.Freight + order.Freight, target.HandlingCharge + order.HandlingCharge, target.Allowance + order.Allowance, target.PaidAmount + order.PaidAmount);
            (order.State, order.Remark) = (Cancelled, $"已合并至 {target.OrderNo}");
        }
        // Saving first lets the Lines query read the moved rows from the database, so Recompute
        // sees the merged set.
        Db.SaveChanges();
        Recompute(target, Lines(target.ID));
        Db.SaveChanges();
        LogService.AddBusinessOperationLog("Order", target.ID, $"合并订单 {string.Join(",", orders.Skip(1).Select(o => o.OrderNo))}");
        return "";
    }

    public async Task<string> AddOrderLine(AddOrderLineInputDto dto)
    {
        if (Get<SalesOrder>(dto.OrderID) is not { } order) return "订单不存在";
        // The new line is saved before Recompute so the Lines query includes it. Its Amount is set
        // by Recompute and stored by the second SaveChanges.
        Db.Add(Map(dto, new SalesOrderLine { ID = Guid.NewGuid() }));
        Db.SaveChanges();
        Recompute(order, Lines(order.ID));
        Db.SaveChanges();
        return "";
    }

    /// <summary>
    /// The recipient is the email of the order's company. A missing company leaves it null.
    /// </summary>
    string CustomerEmail(SalesOrder order) => Get<Company>(order.CompanyID)?.Email;

    /// <summary>用模板 Delivery 渲染发货通知（占位符为订单字段）</summary>
    public TemplateMessage PreviewDelivery(Guid? orderId) => Get<SalesOrder>(orderId) is { } o ? MessageTemplateService.Render("Delivery", CustomerEmail(o), o) : null;

    public bool UpdateDeliveryAttachment(UpdateDeliveryAttachInputDto dto)
    {
        if (Get<SalesOrder>(dto.OrderID) is not { } order) return false;
        order.DeliveryAttachments = dto.Attachments;
        // Returns false when the order is missing or when SaveChanges reports no rows written.
        return Db.SaveChanges() > 0;
    }

    /// <summary>记下运单号，发送发货通知，并把订单标为已发货</summary>
    public async Task<string> NotifyDelivery(ConfirmDeliveryInputDto dto)
    {
        if (Get<SalesOrder>(dto.OrderID) is not { } order) return "订单不存在";
        (order.TrackingNo, order.ShipmentMethod) = (dto.TrackingNo ?? order.TrackingNo, dto.ShipmentMethod ?? order.ShipmentMethod);
        var result = Send(PreviewDelivery(order.ID), "发货通知模板不存在");
        // If the template is missing or sending fails, the message is returned, and no SaveChanges
        // runs in this method, so the order is not marked Shipped.
        if (result != "") return result;
        order.State = Shipped;
        Db.SaveChanges();
        LogService.AddBusinessOperationLog("Order", order.ID, "发货通知 " + order.TrackingNo);
        return "";
    }

    /// <summary>
    /// A null message means the order or template was not found, so the caller's own error text is
    /// returned.
    /// </summary>
    string Send(TemplateMessage message, string missing) => message == null ? missing : MessageTemplateService.Send(message);

    /// <summary>用模板 OrderPlaced 渲染下单邮件</summary>
    public TemplateMessage PreviewOrder(Guid? orderId) => Get<SalesOrder>(orderId) is { } o ? MessageTemplateService.Render("OrderPlaced", CustomerEmail(o), o) : null;

    public async Task<string> ResendOrder(ConfirmDeliveryInputDto dto) => Send(PreviewOrder(dto.OrderID), "订单或下单邮件模板不存在");

    /// <summary>复制为新的待付款订单，明细相同</summary>
    public async Task<string> CopyOrder(Guid? orderID)
    {
        if (GetOrderDetail(orderID, false) is not { } source) return "订单不存在";
        var copy = Map(source, new SalesOrderEx());
        copy.Lines = source.Lines.Select(l => Map(l, new SalesOrderLine())).ToList();
        (copy.ID, copy.OrderNo, copy.State, copy.PaidAmount, copy.RefundAmount, copy.TrackingNo, copy.CreateTime) = (Guid.Empty, null, Unpaid, 0, 0, null, default);
        await SaveOrder(copy);
        return "";
    }

    public List<FollowRecord> GetFollowRecord(Guid? orderId) => Db.Set<FollowRecord>().Where(f => f.BillID == orderId).OrderByDescending(f => f.CreateTime).ToList();

    /// <summary>
    /// A null log means follow-state changes write no business log.
    /// </summary>
    public async Task<string> UpdateFollowState(OrderFollowStateDto dto) => Change(dto.OrderID, o => o.FollowState = dto.FollowState, null);

    public async Task<string> MoveSalerOfOrder(MoveSalerDto dto)
    {
        if (Get<AdminUser>(dto.SalerID) == null) return "业务员不存在";
        // Each order is changed and logged on its own. The result of Change is not checked, so an
        // ID that matches no order is passed over.
        dto.Ids.ForEach(id => Change(id, o => o.SalerID = dto.SalerID, $"转给业务员 {dto.SalerID}"));
        return "";
    }

    /// <summary>未发货的订单可以取消</summary>
    public async Task<string> OrderCancel(OrderCancelDto dto) =>
        Get<SalesOrder>(dto.OrderID) is { State: not (Unpaid or Paid) } ? "订单状态不允许取消" : Change(dto.OrderID, o => o.State = Cancelled, "取消订单 " + dto.Reason);

    /// <summary>已付款或已发货的订单可以退款，累计退款不超过已付金额</summary>
    public async Task<string> OrderRefund(OrderRefundDto dto)
    {
        if (Get<SalesOrder>(dto.OrderID) is not { } order) return "订单不存在";
        // Allowing Refunded lets several partial refunds add up.
        if (order.State is not (Paid or Shipped or Refunded)) return "订单状态不允许退款";
        // Example: paid 100 with 30 already refunded. A further 80 would make 110 and is rejected,
        // while 70 is accepted.
        if (dto.Amount <= 0 || order.RefundAmount + dto.Amount > order.PaidAmount) return "退款金额超过已付金额";
        return Change(order.ID, o => (o.RefundAmount, o.State) = (o.RefundAmount + dto.Amount, Refunded), $"退款 {dto.Amount} {dto.Reason}");
    }

    /// <summary>线上订单转为线下订单</summary>
    public async Task<string> Transfer(TransferDto dto) =>
        Get<SalesOrder>(dto.OrderID) is { IsOnline: false } ? "订单已是线下订单" : Change(dto.OrderID, o => o.IsOnline = false, "转为线下订单");

    /// <summary>修改订单并记业务日志（log 为空时不记）</summary>
    string Change(Guid orderID, Action<SalesOrder> change, string log)
    {
        if (Get<SalesOrder>(orderID) is not { } order) return "订单不存在";
        change(order);
        Db.SaveChanges();
        // A null log skips the business log; the change has already been saved.
        if (log != null) LogService.AddBusinessOperationLog("Order", orderID, log);
        return "";
    }

    /// <summary>生成三个测试订单（当前管理员为业务员），供销售报表使用</summary>
    public async Task<string> TestSalesData()
    {
        // With nobody signed in, SalerID stays null. The three orders have lines of 10, 20 and 30
        // units at 1.5, plus freight of 10, giving totals of 25, 40 and 55.
        var saler = Authenticator.CurrentUser?.ID;
        for (int i = 1; i <= 3; i++)
            await SaveOrder(new SalesOrderEx { SalerID = saler, Currency = "USD", Freight = 10, Remark = "测试数据", Lines = [new() { PartNo = $"TEST-{i}", Qty = 10 * i, UnitPrice = 1.5m }] });
        return "已生成 3 个测试订单";
    }

    /// <summary>保存 ERP 推送的订单（正常订单或样品单，含明细）</summary>
    public string PushErpOrderToMall(ErpToMallSalesOrder result)
    {
        // Blocks on the async SaveOrder. The pushed order is saved as a SalesOrderEx, so its lines
        // replace any stored lines for the same order ID.
        SaveOrder(result).Wait();
        return "";
    }

    public async Task<string> AddAfterSalesAsync(AddAfterSalesDto dto)
    {
        // Only checks that the order exists. The after-sales record is then mapped from the DTO
        // and saved.
        if (Get<SalesOrder>(dto.OrderID) == null) return "订单不存在";
        Save(Map(dto, new AfterSales()));
        return "";
    }

    public async Task<string> UpdateAfterSalesAsync(UpdateAfterSalesDto dto)
    {
        if (Get<AfterSales>(dto.ID) is not { } afterSales) return "记录不存在";
        Save(Map(dto, afterSales));
        return "";
    }

    public async Task<string> CancelAfterSalesAsync(Guid? id)
    {
        if (Get<AfterSales>(id) is not { } afterSales) return "记录不存在";
        // Cancelling sets the state to 2 and keeps the record.
        afterSales.State = 2;
        Db.SaveChanges();
        return "";
    }

    /// <summary>
    /// OrderNo is looked up separately and stays null when the order no longer exists.
    /// </summary>
    public async Task<AfterSalesModel> GetAfterSalesAsync(Guid? id) =>
        Get<AfterSales>(id) is { } a ? Map(a, new AfterSalesModel { OrderNo = Get<SalesOrder>(a.OrderID)?.OrderNo }) : null;

    /// <summary>
    /// A null OrderID or State turns that filter off.
    /// </summary>
    public async Task<PageResult<AfterSales>> GetAfterSalesPageListAsync(GetAfterSalesPageListDto dto) =>
        Db.Set<AfterSales>().Where(a => (dto.OrderID == null || a.OrderID == dto.OrderID) && (dto.State == null || a.State == dto.State)).OrderByDescending(a => a.CreateTime).ToPageResult(dto);
}
