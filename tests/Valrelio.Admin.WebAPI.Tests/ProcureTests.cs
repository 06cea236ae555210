/*
 * Integration tests for purchase quoting, purchase orders made from sales-order lines, goods
 * receipt, and suppliers with their contacts. `StockQuote` makes one quote line for a part, and
 * `Valid` builds a quote update that passes every rule. The rule test then breaks one field at a
 * time and checks the refusal message. Quote state is checked after each step: 1 after quoting, 2
 * for no stock, 3 for cancelled.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class ProcureTests(ApiFixture api)
{
    /// <summary>
    /// Asks a buyer for stock on a part with quantity 10 and returns the one quote line made for
    /// it. The `Assert.Single` needs a part number that no other test has used.
    /// </summary>
    async Task<PurchaseQuoteBom> StockQuote(string part, Guid buyer)
    {
        Assert.Equal("", await api.Post<string>("api/Procure/NoticeStock", new { BuyerID = buyer, PartNo = part, Qty = 10 }));
        return Assert.Single((await api.Get<PageResult<PurchaseQuoteBom>>($"api/Procure/GetPurchaseQuoteBomPage?PartNo={part}")).ResultList);
    }

    /// <summary>
    /// Every field agrees with the others: subtotal 10 × 1.5 = 15, and rebate 10% of 15 = 1.5.
    /// Changing any one value to a value the server refuses gives exactly one rule failure.
    /// </summary>
    static object Valid(Guid id) => new { ID = id, OwedQty = 0, QuoteDate = DateTime.Today, SuggestPrice = 1m, FreightRatio = 2m, DeliveryDays = 5, Qty = 10, UnitPrice = 1.5m, Subtotal = 15m, RebateRatio = 10m, RebateAmount = 1.5m };

    /// <summary>
    /// Each case changes one field. Owed 11 is more than quantity 10, subtotal 14 is not 15, rebate
    /// 2 is not 1.5, a ratio of 101 is over 100, and a null value tests the "cannot be empty"
    /// rules.
    /// </summary>
    [Theory]
    [InlineData("OwedQty", 11, "欠货数不正确")]
    [InlineData("QuoteDate", "2999-01-01", "报单日期不能大于今天")]
    [InlineData("SuggestPrice", null, "建议进价不能为空")]
    [InlineData("SuggestPrice", 0, "建议进价必须大于0")]
    [InlineData("FreightRatio", null, "运费比例不能为空")]
    [InlineData("FreightRatio", -1, "运费比例必须大于0")]
    [InlineData("DeliveryDays", null, "交期不能为空")]
    [InlineData("DeliveryDays", 0, "交期必须是正整数")]
    [InlineData("Qty", 0, "数量不正确")]
    [InlineData("UnitPrice", 0, "单价不正确")]
    [InlineData("Subtotal", 14, "小计金额不正确")]
    [InlineData("RebateRatio", null, "返点比例不能为空")]
    [InlineData("RebateRatio", 101, "返点比例不正确")]
    [InlineData("RebateAmount", 2, "返点金额不正确")]
    public async Task Quote_lines_are_refused_when_a_rule_fails(string field, object value, string message)
    {
        // A random suffix gives each case its own part, so the single-line lookup in `StockQuote`
        // still holds across cases.
        var bom = await StockQuote("RULE-" + Guid.NewGuid().ToString("N")[..6], ApiFixture.Admin);
        // The anonymous object is turned into a JSON node so that one property can be replaced by
        // name with the case's value. A null value leaves a JSON null in place.
        var dto = System.Text.Json.JsonSerializer.SerializeToNode(Valid(bom.ID));
        dto[field] = System.Text.Json.Nodes.JsonValue.Create(value);
        Assert.Equal(message, await api.Post<string>("api/Procure/UpdateQuote", dto));
    }

    [Fact]
    public async Task Buyers_quote_only_their_dispatched_quotes_and_bulk_needs_every_line()
    {
        // This quote is sent to a different buyer, so the test's user may not quote it.
        var other = await StockQuote("OTHER-BUYER", await api.Post<Guid>("api/User/SaveAdmin", new { UserName = "buyer-2" }));
        Assert.Equal("状态不是已派单给自己的单据，不允许报价", await api.Post<string>("api/Procure/UpdateQuote", Valid(other.ID)));

        var rfq = await api.Post<Guid?>("api/RFQ/SaveRFQ", new { BomNo = "PQ-RFQ", Details = new[] { new { PartNo = "PQ-1", Quantity = 10 }, new { PartNo = "PQ-2", Quantity = 10 } } });
        var bdids = (await api.Get<BomUpdateInputDto>($"api/RFQ/GetRFQDetail?BMID={rfq}")).Details.Select(d => d.BDID);
        // Both RFQ lines are sent for price checks to the same buyer, which makes one quote with
        // two lines.
        Assert.Equal("", await api.Post<string>("api/Procure/NoticeCheckPrice", new { BuyerID = ApiFixture.Admin, BDIDs = bdids }));
        var boms = (await api.Get<PageResult<PurchaseQuoteBom>>("api/Procure/GetPurchaseQuoteBomPage?PartNo=PQ-")).ResultList;
        // Bulk update needs every line of the quote; sending one of the two is refused.
        Assert.Equal("物料个数与询价单个数不符合", await api.Post<string>("api/Procure/BulkUpdateQuote", new[] { Valid(boms[0].ID) }));
        // Submitting before every line is filled in is refused. After both lines are saved, the
        // same call succeeds and sets state 1.
        Assert.Equal("报价未填写完整", await api.Post<string>("api/Procure/QuoteAsync", new[] { boms[0].QuoteID }));
        Assert.Equal("", await api.Post<string>("api/Procure/BulkUpdateQuote", boms.Select(b => Valid(b.ID))));
        Assert.Equal("", await api.Post<string>("api/Procure/QuoteAsync", new[] { boms[0].QuoteID }));
        Assert.Equal(1, (await api.Get<PurchaseQuote>($"api/Procure/GetQuoteByIdAsync?id={boms[0].QuoteID}")).State);
        Assert.Single((await api.Get<PageResult<PurchaseQuote>>($"api/Procure/GetPurchaseQuotePage?State=1&BuyerID={ApiFixture.Admin}")).ResultList);

        // A separate stock quote is filled in and then marked no-stock, which gives state 2.
        var single = await StockQuote("PQ-SINGLE", ApiFixture.Admin);
        Assert.Equal("", await api.Post<string>("api/Procure/UpdateQuote", Valid(single.ID)));
        Assert.Equal("", await api.Post<string>($"api/Procure/NoStock?id={single.QuoteID}", null));
        Assert.Equal(2, (await api.Get<PurchaseQuote>($"api/Procure/GetQuoteByIdAsync?id={single.QuoteID}")).State);
        // Cancelling the other buyer's quote gives state 3.
        Assert.Equal("", await api.Post<string>("api/Procure/CancelPurchaseQuote", new { ID = other.QuoteID, Reason = "不需要" }));
        Assert.Equal(3, (await api.Get<PurchaseQuote>($"api/Procure/GetQuoteByIdAsync?id={other.QuoteID}")).State);
    }

    [Fact]
    public async Task Purchase_orders_split_sales_orders_and_are_received()
    {
        // The sales order line of 10 appears as one pending purchase line for BUY-1.
        var order = await api.Post<Guid?>("api/Order/SaveOrder", new { Lines = new[] { new { PartNo = "BUY-1", Qty = 10, UnitPrice = 1m } } });
        var pending = Assert.Single((await api.Get<PageResult<PurchasePending>>("api/Procure/GetPurchasePendingPage?PartNo=BUY-1")).ResultList);
        var supplier = await api.Post<Guid?>("api/Supplier/AddSupplier", new { Name = "供应商-采购" });
        // Asking for 11 is more than the 10 pending, so no purchase order is made and null comes
        // back.
        Assert.Null(await api.Post<Guid?>("api/Procure/AddPurchaseOrder", new { SupplierID = supplier, Lines = new[] { new { pending.OrderLineID, Qty = 11 } } }));
        var po = await api.Post<Guid?>("api/Procure/AddPurchaseOrder", new { SupplierID = supplier, Lines = new[] { new { pending.OrderLineID, Qty = 4 } } });
        // After buying 4 of the 10, the pending line shows 4 purchased and 6 still pending.
        Assert.Equal((4, 6), Assert.Single((await api.Get<PageResult<PurchasePending>>("api/Procure/GetPurchasePendingPage?PartNo=BUY-1")).ResultList) is var p ? (p.PurchasedQty, p.PendingQty) : default);
        Assert.Equal(supplier, Assert.Single((await api.Get<PageResult<PurchaseOrder>>($"api/Procure/GetPurchaseOrderPage?SupplierID={supplier}")).ResultList).SupplierID);

        var bom = Assert.Single((await api.Get<PageResult<PurchaseOrderBom>>($"api/Procure/GetPurchasePendingReceiptPage?PurchaseOrderID={po}")).ResultList);
        // Receiving all 4 ordered sets the order to state 1 and stores the remark.
        Assert.Equal("", await api.Post<string>("api/Procure/UpdatePurchaseOrder", new { ID = po, Remark = "已到货", Receipts = new[] { new { bom.ID, ReceivedQty = 4 } } }));
        Assert.Equal((1, "已到货"), (await api.Get<PurchaseOrder>($"api/Procure/GetPurchaseOrderById?id={po}")) is var o ? (o.State, o.Remark) : default);
        // With everything received, no lines are left waiting for receipt.
        Assert.Empty((await api.Get<PageResult<PurchaseOrderBom>>($"api/Procure/GetPurchasePendingReceiptPage?PurchaseOrderID={po}")).ResultList);
    }

    [Fact]
    public async Task Suppliers_and_their_contacts()
    {
        // The name is changed to "供应商-甲乙" below. It still starts with "供应商-甲", so the filters on
        // that prefix find it.
        var id = await api.Post<Guid?>("api/Supplier/AddSupplier", new { Name = "供应商-甲", Country = "CN" });
        Assert.Equal("", await api.Post<string>("api/Supplier/UpdateSupplier", new { ID = id, Name = "供应商-甲乙", Country = "CN" }));
        Assert.Equal("供应商-甲乙", (await api.Get<Supplier>($"api/Supplier/GetSupplierById?supplierId={id}")).Name);
        Assert.Single((await api.Get<PageResult<Supplier>>("api/Supplier/GetSupplierPage?Name=供应商-甲")).ResultList);
        Assert.Single(await api.Get<List<Supplier>>("api/Supplier/GetSuppliers?Name=供应商-甲"));

        // Adding a contact returns the supplier's ID, not the new contact's ID, so the contact is
        // looked up by listing.
        Assert.Equal(id, await api.Post<Guid?>("api/Supplier/AddSupplierContact", new { SupplierID = id, Name = "刘" }));
        var contact = Assert.Single(await api.Get<List<SupplierContact>>($"api/Supplier/GetSupplierContacts?supplierId={id}"));
        Assert.Equal("", await api.Post<string>("api/Supplier/UpdateSupplierContact", new { contact.ID, SupplierID = id, Name = "刘工" }));
        Assert.Equal("刘工", Assert.Single(await api.Get<List<SupplierContact>>($"api/Supplier/GetSupplierContacts?supplierId={id}")).Name);
        Assert.Equal("", await api.Delete($"api/Supplier/DelSupplierContact?supplierContactId={contact.ID}"));
        Assert.Equal("", await api.Delete($"api/Supplier/DelSupplier?supplierId={id}"));
        // After deletion, the lookup by ID returns null.
        Assert.Null(await api.Get<Supplier>($"api/Supplier/GetSupplierById?supplierId={id}"));
    }
}
