/*
 * Integration tests that drive the order, payment, mail, after-sales, bank-account, notice and
 * sales-report endpoints through the shared `api` fixture and check the returned values. Endpoints
 * that change state answer with a string, where an empty string means success and any other text
 * is the refusal message that the tests compare word for word. Most tests first build an order
 * with `NewOrder` and then read it back with `Detail` after each step. Every class in the "api"
 * collection shares one fixture, so data made by one test is still there for the others; filters
 * therefore use prefixes or company IDs that only this code creates.
 */
using System.Net;
using NPOI.XSSF.UserModel;
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class OrderTests(ApiFixture api)
{
    /// <summary>
    /// Creates a new customer, then one order for that customer with a single line plus fixed
    /// freight 15, handling 5 and allowance 3 at exchange rate 1. With the defaults the goods are
    /// 10 × 2 = 20 and the total is 20 + 15 + 5 − 3 = 37. The assertions below rely on these
    /// charges.
    /// </summary>
    async Task<(Guid company, Guid order)> NewOrder(string part = "ORD-A", int qty = 10, decimal price = 2m)
    {
        // The customer's email is what the order preview later reports as the recipient.
        var company = (await api.Post<Guid?>("api/Company/SaveCustomer", new { CompanyName = "订单客户", Email = "buyer@example.com" })).Value;
        var order = (await api.Post<Guid?>("api/Order/SaveOrder", new { CompanyID = company, Currency = "USD", ExchangeRate = 1m, Freight = 15m, HandlingCharge = 5m, Allowance = 3m, Lines = new[] { new { PartNo = part, Qty = qty, UnitPrice = price } } })).Value;
        return (company, order);
    }

    /// <summary>
    /// Reads the full order with its lines and payments. The tests call it again after each change
    /// rather than keep an older copy.
    /// </summary>
    Task<SalesOrderEx> Detail(Guid id) => api.Get<SalesOrderEx>($"api/Order/GetOrderDetail?orderId={id}");

    [Fact]
    public async Task Orders_compute_amounts_and_are_paid_only_by_audited_payments()
    {
        var (company, id) = await NewOrder();
        // Goods 20 and total 37 come from the default line and the fixed charges set in
        // `NewOrder`.
        Assert.Equal((20m, 37m), (await Detail(id)) is var o ? (o.GoodsAmount, o.TotalAmount) : default);
        // Adding a 5 × 1 line raises goods to 25, so the total becomes 25 + 15 + 5 − 3 = 42.
        Assert.Equal("", await api.Post<string>("api/Order/AddOrderLine", new { OrderID = id, PartNo = "ORD-B", Qty = 5, UnitPrice = 1m }));
        Assert.Equal(42m, (await Detail(id)).TotalAmount);
        // A rate of 2 scales every amount: goods 25 → 50, freight 15 → 30, and total 42 → 84.
        Assert.Equal("", await api.Post<string>("api/Order/ChangExchangeRate", new { OrderID = id, Currency = "CNY", ExchangeRate = 2m }));
        var order = await Detail(id);
        Assert.Equal((50m, 30m, 84m), (order.GoodsAmount, order.Freight, order.TotalAmount));
        // Filtering by this test's own company with State 0 must return exactly this order, which
        // is still unpaid.
        Assert.Equal(id, Assert.Single((await api.Get<PageResult<SalesOrderEx>>($"api/Order/GetOrderList?CompanyID={company}&State=0")).ResultList).ID);

        // The first amount, 80, is replaced below by 84, which matches the order total.
        await api.Post<string>("api/Order/AddPayments", new { OrderID = id, Amount = 80m, PaymentMethod = "Wire" });
        var payment = (await Detail(id)).Payments.Single();
        Assert.Equal("", await api.Post<string>("api/Order/UpdatePayments", new { payment.ID, OrderID = id, Amount = 84m, State = 1 }));
        // The actual amount received, 83.5, is stored apart from the payment amount.
        Assert.Equal("", await api.Post<string>("api/Order/SavePaymentActualAmount", new { PaymentID = payment.ID, ActualAmount = 83.5m }));
        // State stays 0 even though the payment is complete, because only an audited payment
        // changes the order state.
        Assert.Equal(0, (await Detail(id)).State);
        Assert.Equal("", await api.Post<string>("api/Order/AuditPayments", new { PaymentID = payment.ID, Approved = true }));
        order = await Detail(id);
        // After the audit the order is paid (state 1). `PaidAmount` uses the payment's 84, not the
        // 83.5 actually received.
        Assert.Equal((1, 84m, 83.5m), (order.State, order.PaidAmount, order.Payments[0].ActualAmount));
        // Once audited, a payment cannot be edited.
        Assert.Equal("已审核的付款不能修改", await api.Post<string>("api/Order/UpdatePayments", new { payment.ID, OrderID = id, Amount = 1m }));

        // 100 is more than the 84 paid, so it is refused. The 20 below fits and moves the order to
        // state 4 with `RefundAmount` 20.
        Assert.Equal("退款金额超过已付金额", await api.Post<string>("api/Order/Refund", new { OrderID = id, Amount = 100m }));
        Assert.Equal("", await api.Post<string>("api/Order/Refund", new { OrderID = id, Amount = 20m }));
        Assert.Equal((4, 20m), (await Detail(id)) is var r ? (r.State, r.RefundAmount) : default);
        // An order in refund state 4 can no longer be cancelled.
        Assert.Equal("订单状态不允许取消", await api.Post<string>("api/Order/Cancel", new { OrderID = id }));
        var (_, other) = await NewOrder();
        // A new unpaid order cannot be refunded, but it can be cancelled, which gives state 3.
        Assert.Equal("订单状态不允许退款", await api.Post<string>("api/Order/Refund", new { OrderID = other, Amount = 1m }));
        Assert.Equal("", await api.Post<string>("api/Order/Cancel", new { OrderID = other, Reason = "客户取消" }));
        Assert.Equal(3, (await Detail(other)).State);
    }

    [Fact]
    public async Task Orders_are_copied_merged_moved_transferred_and_synced()
    {
        // Both orders belong to one customer so that the copy count and the merge below stay
        // inside that company.
        var (company, first) = await NewOrder("MERGE-1");
        var second = (await api.Post<Guid?>("api/Order/SaveOrder", new { CompanyID = company, IsOnline = true, Lines = new[] { new { PartNo = "MERGE-2", Qty = 1, UnitPrice = 1m } } })).Value;
        // `first` has goods 20 and `second` has goods 1, so after the copy exactly two orders of
        // this company have goods of 20.
        Assert.Equal("", await api.Post<string>($"api/Order/CopyOrder?orderID={first}", null));
        Assert.Equal(2, (await api.Get<PageResult<SalesOrderEx>>($"api/Order/GetOrderList?CompanyID={company}")).ResultList.Count(o => o.GoodsAmount == 20m));
        // Merging moves the second order's line onto the first, in order, and leaves the second
        // order cancelled (state 3).
        Assert.Equal("", await api.Post<string>("api/Order/MergeOrder", new { OrderIDs = new[] { first, second } }));
        Assert.Equal(["MERGE-1", "MERGE-2"], (await Detail(first)).Lines.Select(l => l.PartNo));
        Assert.Equal(3, (await Detail(second)).State);

        // A new admin user acts as the salesperson who takes over the order.
        var saler = await api.Post<Guid>("api/User/SaveAdmin", new { UserName = "order-saler", SalerType = 1 });
        Assert.Equal("", await api.Post<string>("api/Order/MoveSalerOfOrder", new { Ids = new[] { first }, SalerID = saler }));
        Assert.Equal("", await api.Post<string>("api/Order/UpdateFollowState", new { OrderID = first, FollowState = 2 }));
        Assert.Equal((saler, 2), (await Detail(first)) is var o ? (o.SalerID.Value, o.FollowState) : default);
        // `first` was saved without `IsOnline`, so moving it offline is refused. A new online
        // order is saved to test a successful transfer.
        Assert.Equal("订单已是线下订单", await api.Post<string>("api/Order/Transfer", new { OrderID = first }));
        var online = (await api.Post<Guid?>("api/Order/SaveOrder", new { CompanyID = company, IsOnline = true })).Value;
        Assert.Equal("", await api.Post<string>("api/Order/Transfer", new { OrderID = online }));
        Assert.False((await Detail(online)).IsOnline);

        // The fake ERP endpoint records each body it receives. `[^1]` picks the newest one, which
        // must carry the merged line.
        await api.Post<string>($"api/Order/ManualSyncOrderData?orderId={first}", null);
        Assert.Contains("MERGE-2", (await ApiFixture.ErpReceived("/Order"))[^1]);
        await api.Post<string>("api/Order/AddPayments", new { OrderID = first, Amount = 9m });
        await api.Post<string>("api/Order/ManualSyncOrderPaymentRecords", new { OrderID = first });
        // The synced payment records must contain the 9 paid just before.
        Assert.Contains("9", (await ApiFixture.ErpReceived("/OrderPayments"))[^1]);
    }

    [Fact]
    public async Task Delivery_and_order_mails_follow_records_and_after_sales()
    {
        var (_, id) = await NewOrder();
        // Templates use `{OrderNo}`, `{TrackingNo}` and `{TotalAmount}` placeholders, which the
        // previews below fill in.
        await api.Post<string>("api/MessageTemplate/SaveMessageTemplate", new { Code = "Delivery", Subject = "Shipped {OrderNo}", Body = "Tracking {TrackingNo}" });
        await api.Post<string>("api/MessageTemplate/SaveMessageTemplate", new { Code = "OrderPlaced", Subject = "Order {OrderNo}", Body = "Total {TotalAmount}" });
        // A mailbox is written straight to the database, pointing at a local SMTP port, so that
        // sent mail lands in the temp log read below.
        var box = api.Db(db => db.Add(new Mailbox { ID = Guid.NewGuid(), Host = "127.0.0.1", Port = 2525, Address = "sales@example.com", Enabled = true }).Entity.ID);
        var order = await Detail(id);
        // The order preview goes to the customer's email from `NewOrder`, with the subject built
        // from the "OrderPlaced" template.
        Assert.Equal(("buyer@example.com", $"Order {order.OrderNo}"), (await api.Post<TemplateMessage>($"api/Order/PreviewOrder/{id}", null)) is var m ? (m.To, m.Subject) : default);
        Assert.Equal("", await api.Post<string>("api/Order/ResendOrder", new { OrderID = id }));
        Assert.True(await api.Post<bool>("api/Order/UpdateDeliveryAttachment", new { OrderID = id, Attachments = "/res/a.pdf" }));
        // Notifying delivery sets the order to state 2 and keeps the attachment path set just
        // before.
        Assert.Equal("", await api.Post<string>("api/Order/NotifyDelivery", new { OrderID = id, TrackingNo = "1Z999" }));
        Assert.Equal("Tracking 1Z999", (await api.Post<TemplateMessage>($"api/Order/PreviewDelivery/{id}", null)).Body);
        Assert.Equal((2, "/res/a.pdf"), (await Detail(id)) is var o ? (o.State, o.DeliveryAttachments) : default);
        // Waits 300 ms before reading the SMTP log, where the delivery mail with its filled-in
        // subject is expected to appear by then.
        await Task.Delay(300);
        Assert.Contains($"Subject: Shipped {order.OrderNo}", File.ReadAllText(Path.Combine(Path.GetTempPath(), "valrelio-smtp.log")));
        // The mailbox row is removed so it does not stay in the shared database after this test.
        api.Db(db => db.Remove(db.Find<Mailbox>(box)));

        // A follow record is filed under the logged-in user, which is checked as "admin" below.
        Assert.Equal("", await api.Post<string>("api/Order/SaveFollowRecord", new { BillID = id, Remark = "已催款" }));
        var follow = Assert.Single(await api.Get<List<FollowRecord>>($"api/Order/GetFollowRecord?orderId={id}"));
        Assert.Equal("admin", follow.UserName);
        Assert.Equal("", await api.Delete($"api/Order/DeleteFollowRecord/{follow.ID}"));

        // The after-sales record is set to state 1 with new content and then cancelled. It is not
        // deleted: it can still be read, now with state 2 and the content kept.
        Assert.Equal("", await api.Post<string>("api/Order/AddAfterSales", new { OrderID = id, Reason = "少货" }));
        var afterSales = Assert.Single((await api.Get<PageResult<AfterSales>>($"api/Order/GetAfterSalesPageList?OrderID={id}")).ResultList);
        Assert.Equal("", await api.Post<string>("api/Order/UpdateAfterSales", new { afterSales.ID, OrderID = id, Reason = "少货", Content = "补发", State = 1 }));
        Assert.Equal("", await api.Delete($"api/Order/CancelAfterSales?id={afterSales.ID}"));
        Assert.Equal((2, "补发", order.OrderNo), (await api.Get<AfterSalesModel>($"api/Order/GetAfterSalesAsync?id={afterSales.ID}")) is var a ? (a.State, a.Content, a.OrderNo) : default);
    }

    [Fact]
    public async Task Bank_accounts_and_sales_notices()
    {
        // The bank name prefix "银行-" is used as a filter below and must match only this account.
        var bank = await api.Post<Guid?>("api/Order/SaveBankAccount", new { BankName = "银行-招商", AccountNo = "6225" });
        Assert.Single((await api.Get<PageResult<BankAccount>>("api/Order/GetBankAccountList?BankName=银行-")).ResultList);
        Assert.Equal("6225", (await api.Get<BankAccount>($"api/Order/GetBankAccount?id={bank}")).AccountNo);
        Assert.Equal("", await api.Delete($"api/Order/DeleteBankAccount/{bank}"));

        // Saving a notice also writes a log entry carrying the notice content, which is checked
        // below.
        Assert.Equal("", await api.Post<string>("api/Sales/SaveNotice", new { Title = "提醒-回访", Content = "周五回访", NoticeTime = DateTime.Today }));
        var notice = Assert.Single((await api.Get<PageResult<SalesNotice>>("api/Sales/GetNoticePageList?Title=提醒-")).ResultList);
        Assert.Equal("周五回访", Assert.Single((await api.Get<PageResult<SalesNoticeLog>>($"api/Sales/GetNoticeLog?NoticeID={notice.ID}")).ResultList).Content);
        Assert.Equal("", await api.Delete($"api/Sales/DeleteNotice?id={notice.ID}"));
    }

    [Fact]
    public async Task Sales_reports_and_their_export()
    {
        // Creates three test orders whose lines have part numbers starting with "TEST-". The line
        // for TEST-3 is expected to have an amount of 45.
        Assert.Equal("已生成 3 个测试订单", await api.Post<string>("api/Order/TestSalesData", null));
        var report = await api.Get<PageResult<SalesDetailReportModel>>("api/Financial/GetSalesDetailReport?PageSize=50");
        var test = report.ResultList.Where(r => r.PartNo.StartsWith("TEST-")).ToList();
        Assert.Equal((3, 45m), (test.Count, test.Single(r => r.PartNo == "TEST-3").Amount));
        // The export must be requested with the same page size as the report above, so that both
        // hold the same rows.
        var sheet = new XSSFWorkbook(new MemoryStream(await api.Client.GetByteArrayAsync("api/Financial/ExportSalesDetailReportToExcel?PageSize=50"))).GetSheetAt(0);
        // NPOI's `LastRowNum` is zero-based. With a header in row 0, the data rows are 1..N, so
        // `LastRowNum` equals the number of report rows.
        Assert.Equal(report.ResultList.Count, sheet.LastRowNum);
        // A fresh client from the factory has no login, so the export must answer 401.
        Assert.Equal(HttpStatusCode.Unauthorized, (await api.Factory.CreateClient().GetAsync("api/Financial/ExportSalesDetailReportToExcel")).StatusCode);
        // Column 1 of each data row holds the order number, in the same order as the report.
        Assert.Equal(report.ResultList.Select(r => r.OrderNo), Enumerable.Range(1, sheet.LastRowNum).Select(i => sheet.GetRow(i).GetCell(1).StringCellValue));

        var analysis = await api.Get<SalesAnalysisData>("api/Report/GetSalesAnalysisReport");
        Assert.True(analysis.BySaler.Single(s => s.Key == "admin").OrderCount >= 3);
        // Amounts summed by salesperson and by month must agree, because both cover the same
        // orders.
        Assert.Equal(analysis.BySaler.Sum(s => s.Amount), analysis.ByMonth.Sum(s => s.Amount));

        Assert.Equal("", await api.UploadCsv<string>("api/Report/ImportInquiry", "Date,Count\n2025-03-01,4\n2025-03-02,6\n"));
        // The imported days 4 + 6 both fall in March, so the total is 10.
        Assert.Equal(10, (await api.Get<InquiryViewModel>("api/Report/Inquiry?StartTime=2025-03-01&EndTime=2025-03-31")).Total);
        Assert.Equal("", await api.UploadCsv<string>("api/Report/ImportOnlineOrder", "Date,OrderCount,Amount\n2025-03-01,2,150.5\n"));
        Assert.Equal((2, 150.5m), (await api.Get<OnlineOrderViewModel>("api/Report/OnlineOrder?StartTime=2025-03-01&EndTime=2025-03-31")) is var o ? (o.TotalOrders, o.TotalAmount) : default);
    }
}
