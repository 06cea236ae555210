using RAZR.DB;
using TALVARIO.Util;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class RfqTests(ApiFixture api)
{
    /// <summary>
    /// Creates a customer named after the BOM number, then saves an RFQ with one detail per tuple.
    /// A null price leaves that line unquoted. The RFQ is read back through `GetRFQDetail`, so
    /// callers get the stored `BMID`, `CompanyID` and detail `BDID`s.
    /// </summary>
    async Task<BomUpdateInputDto> NewRfq(string no, params (string part, int qty, decimal? price)[] lines)
    {
        var company = await api.Post<Guid?>("api/Company/SaveCustomer", new { CompanyName = "询价客户" + no });
        var bmid = await api.Post<Guid?>("api/RFQ/SaveRFQ", new { BomNo = no, CompanyID = company, Email = "rfq@example.com", ContactName = "Ann", Details = lines.Select(l => new { PartNo = l.part, Quantity = l.qty, QuotePrice = l.price }) });
        return await api.Get<BomUpdateInputDto>($"api/RFQ/GetRFQDetail?BMID={bmid}");
    }

    [Fact]
    public async Task Rfqs_are_saved_listed_quoted_and_turned_into_orders()
    {
        var rfq = await NewRfq("RFQ-T1", ("LM358", 100, 0.2m), ("NE555", 50, null));
        // An RFQ saved from the admin API is an offline RFQ.
        Assert.False(rfq.IsOnline);
        Assert.Equal(rfq.BMID, Assert.Single((await api.Get<PageResult<BomMaster>>("api/RFQ/GetList?BomNo=RFQ-T1")).ResultList).BMID);
        // The detail list keeps the order in which the lines were saved.
        Assert.Equal(["LM358", "NE555"], (await api.Get<PageResult<BomDetailOutputDto>>("api/RFQ/GetDetailList?BomNo=RFQ-T1")).ResultList.Select(d => d.PartNo));
        var ne555 = rfq.Details.Single(d => d.PartNo == "NE555");
        ne555.QuotePrice = 0.1m;
        Assert.Equal("", await api.Post<string>("api/RFQ/SaveRFQDetail", new[] { ne555 }));
        // Marks NE555 as out of stock. This is separate from the quote price set just above.
        Assert.Equal("", await api.Post<string>("api/RFQ/MarkStock", new { BDIDs = new[] { ne555.BDID }, InStock = false }));
        Assert.Equal("", await api.Post<string>("api/RFQ/UpdateFollowState", new { rfq.BMID, FollowState = 1 }));
        Assert.True(await api.Post<bool>("api/RFQ/UpdateQuoteAttachment", new { rfq.BMID, Attachment = "/res/q.pdf" }));

        await api.Post<string>("api/MessageTemplate/SaveMessageTemplate", new { Code = "Quote", Subject = "Quote {BomNo}", Body = "{Lines}" });
        await api.Post<string>("api/MessageTemplate/SaveMessageTemplate", new { Code = "RFQReceived", Subject = "Got {BomNo}", Body = "Hi {ContactName}" });
        // The preview renders the `{Lines}` placeholder. NE555's line shows quantity 50 and the
        // new quote price 0.1, which gives "x50 0.1".
        Assert.Contains("x50 0.1", (await api.Post<TemplateMessage>("api/RFQ/PreviewQuote", new { rfq.BMID })).Body);
        // An enabled mailbox is added directly, because `SureQuote` and `ResendRFQ` send mail. It
        // is removed right after them, since later tests in the shared collection expect no
        // enabled mailbox.
        var box = api.Db(db => db.Add(new Mailbox { ID = Guid.NewGuid(), Host = "127.0.0.1", Port = 2525, Address = "rfq@shop.example", Enabled = true }).Entity.ID);
        Assert.Equal("", await api.Post<string>("api/RFQ/SureQuote", new { rfq.BMID }));
        Assert.Equal("", await api.Post<string>($"api/RFQ/ResendRFQ?bmid={rfq.BMID}", null));
        api.Db(db => db.Remove(db.Find<Mailbox>(box)));
        var quoted = await api.Get<BomUpdateInputDto>($"api/RFQ/GetRFQDetail?BMID={rfq.BMID}");
        // Confirming the quote sets State 1 and marks every detail as quoted. The follow state and
        // attachment set earlier are kept.
        Assert.Equal((1, 1, "/res/q.pdf", true), (quoted.State, quoted.FollowState, quoted.QuoteAttachment, quoted.Details.All(d => d.Quoted)));
        // Confirming the quote writes exactly one business log entry for this RFQ.
        Assert.Equal("确认报价", Assert.Single((await api.Get<PageResult<BusinessOperationLog>>($"api/Log/GetBusinessOperationLog?Module=RFQ&BusinessID={rfq.BMID}")).ResultList).Content);

        Assert.Equal("", await api.Post<string>("api/RFQ/GenerateOrder", rfq.Details.Select(d => d.BDID)));
        var order = Assert.Single((await api.Get<PageResult<SalesOrderEx>>($"api/Order/GetOrderList?CompanyID={rfq.CompanyID}")).ResultList);
        // GoodsAmount is 100 × 0.2 + 50 × 0.1 = 20 + 5 = 25.
        Assert.Equal(25m, order.GoodsAmount);
        // An RFQ that already has an order cannot be cancelled, and the refusal comes back as a
        // message string.
        Assert.Equal("已生成订单的询价单不能作废", await api.Post<string>($"api/RFQ/CancelRFQOrder/{rfq.BMID}", null));

        var offline = await NewRfq("RFQ-T2", ("TL072", 10, 1.5m));
        // Confirming an offline quote creates the order at once and returns its ID: 10 × 1.5 = 15.
        var orderId = await api.Post<Guid?>("api/RFQ/SureQuoteOffLine", new { offline.BMID });
        Assert.Equal(15m, (await api.Get<SalesOrderEx>($"api/Order/GetOrderDetail?orderId={orderId}")).TotalAmount);
    }

    [Fact]
    public async Task Rfqs_are_cancelled_moved_transferred_synced_and_counted()
    {
        var rfq = await NewRfq("RFQ-T3", ("AD620", 5, null), ("OP07", 5, null));
        // The RFQ is forced online in the database, so that `Transfer` has an online RFQ to turn
        // offline.
        api.Db(db => db.Find<BomMaster>(rfq.BMID).IsOnline = true);
        Assert.Equal("", await api.Post<string>("api/RFQ/Transfer", new { rfq.BMID }));
        // A second transfer is refused because the RFQ is already offline.
        Assert.Equal("询价单已是线下询价单", await api.Post<string>("api/RFQ/Transfer", new { rfq.BMID }));
        var saler = await api.Post<Guid>("api/User/SaveAdmin", new { UserName = "rfq-saler", SalerType = 1 });
        Assert.Equal("", await api.Post<string>("api/RFQ/MoveSalerOfRFQ", new { Ids = new[] { rfq.BMID }, SalerID = saler }));
        // A follow record saved through the order endpoint with `BillID` set to the RFQ's ID
        // appears in the RFQ's follow records.
        Assert.Equal("", await api.Post<string>("api/Order/SaveFollowRecord", new { BillID = rfq.BMID, Remark = "询价跟进" }));
        Assert.Single(await api.Get<List<FollowRecord>>($"api/RFQ/GetFollowRecord?bmid={rfq.BMID}"));

        Assert.Equal("", await api.Post<string>("api/RFQ/DataSync", rfq.Details.Select(d => d.BDID)));
        // `ErpReceived` returns the bodies the fake ERP endpoint got on a path, and `[^1]` takes
        // the latest. The detail sync sends the part numbers, and the master sync below sends the
        // BOM number.
        Assert.Contains("AD620", (await ApiFixture.ErpReceived("/RFQDetail"))[^1]);
        await api.Post<string>($"api/RFQ/SyncRFQData/{rfq.BMID}", null);
        Assert.Contains("RFQ-T3", (await ApiFixture.ErpReceived("/RFQ"))[^1]);

        // Both details are marked out of stock, so the no-stock statistics below count 2 lines,
        // both dated today.
        await api.Post<string>("api/RFQ/MarkStock", new { BDIDs = rfq.Details.Select(d => d.BDID), InStock = false });
        var today = DateTime.Today.ToString("yyyy-MM-dd");
        var counts = await api.Get<List<BomDataModel>>($"api/RfqStatistic/GetRfqStatisticList?SalerID={saler}");
        // Counts are grouped by day for this saler: one RFQ with two detail lines, all dated today
        // as a "yyyy-MM-dd" string.
        Assert.Equal((today, 1, 2), Assert.Single(counts) is var c ? (c.Date, c.RfqCount, c.DetailCount) : default);
        Assert.Equal((2, today), (await api.Get<ErpRfqStatistic>($"api/RfqStatistic/GetNostockDayStatisticList?SalerID={saler}")) is var d ? (d.Total, d.Items.Single().Key) : default);
        // Lists the two out-of-stock part numbers, keyed by part number.
        Assert.Equal(["AD620", "OP07"], (await api.Get<ErpRfqStatistic>($"api/RfqStatistic/GetNostockProductList?SalerID={saler}")).Items.Select(i => i.Key));
        Assert.Equal(1, (await api.Get<PageResult<RfqStatisticListItemDto>>("api/Statistic/GetRfqStatisticListPage")).ResultList.Single(s => s.SalerName == "rfq-saler").RfqCount);
        Assert.Equal("", await api.Post<string>("api/Statistic/SaveStatisticSetting", new[] { new { Name = "目标", Value = "100" } }));
        Assert.Equal("100", Assert.Single(await api.Get<List<StatisticSettingDto>>("api/Statistic/GetStatisticSetting")).Value);
        Assert.Contains(await api.Get<List<DailyInquirieViewModel>>($"api/Daily/GetDailyInquirie?StartTime={today}"), i => i.Date == today && i.Share == 1m);

        // Only the first detail is cancelled. Afterwards exactly one detail is in state 1, and the
        // saler set by the move is kept.
        Assert.Equal("", await api.Post<string>("api/RFQ/CancelRFQDetail", new { BDIDs = new[] { rfq.Details[0].BDID } }));
        // Cancelling the whole RFQ succeeds here because no order was generated from it, unlike in
        // the first test.
        Assert.Equal("", await api.Post<string>($"api/RFQ/CancelRFQOrder/{rfq.BMID}", null));
        var cancelled = await api.Get<BomUpdateInputDto>($"api/RFQ/GetRFQDetail?BMID={rfq.BMID}");
        Assert.Equal((3, saler, 1), (cancelled.State, cancelled.SalerID.Value, cancelled.Details.Count(x => x.State == 1)));
    }

    [Fact]
    public async Task Erp_pushes_and_storefront_sync_are_applied_and_logged()
    {
        // The ERP and data-sync endpoints are called with a client that does not go through the
        // fixture's helpers.
        var anonymous = api.Factory.CreateClient();
        // Sends the body as UTF-8 JSON and returns the raw response text, so the tests can check
        // both empty-string replies and JSON replies.
        async Task<string> Post(string url, object body) => await (await anonymous.PostAsync(url, new StringContent(body.ToJsonString(), System.Text.Encoding.UTF8, "application/json"))).Content.ReadAsStringAsync();

        Assert.Equal("", await Post("api/ERP/PushRFQData", new { BomNo = "ERP-RFQ", IsOnline = true, Details = new[] { new { PartNo = "ERP-P", Quantity = 3 } } }));
        Assert.Single((await api.Get<PageResult<BomDetailOutputDto>>("api/RFQ/GetDetailList?BomNo=ERP-RFQ")).ResultList);
        // The customer starts with a random saler, so removing the saler later can be seen as a
        // change to null.
        var company = await api.Post<Guid?>("api/Company/SaveCustomer", new { CompanyName = "ERP客户", SalerID = Guid.NewGuid() });
        Assert.Equal("", await Post("api/ERP/PushErpOrderToMall", new { CompanyID = company, IsSample = true, Lines = new[] { new { PartNo = "S-1", Qty = 1, UnitPrice = 0m } } }));
        Assert.True(Assert.Single((await api.Get<PageResult<SalesOrderEx>>($"api/Order/GetOrderList?CompanyID={company}")).ResultList).IsSample);
        Assert.Equal("", await Post("api/ERP/RemoveSalerFromCustomer", new[] { company }));
        Assert.Null((await api.Get<CompanyEx>($"api/Company/GetCustomer?companyID={company}")).SalerID);
        var saler = Guid.NewGuid();
        Assert.Equal("", await Post("api/ERP/ResetSalerOfCustomer", new[] { new { CompanyID = company, SalerID = saler } }));
        Assert.Equal(saler, (await api.Get<CompanyEx>($"api/Company/GetCustomer?companyID={company}")).SalerID);
        Assert.Equal("", await Post("api/ERP/PushExchangeRateToMall", new { Rates = new[] { new { FromCurrency = "EUR", ToCurrency = "JPY", Rate = 160m } } }));
        Assert.Equal("", await Post("api/ERP/PushExchangeRateToMall", new { Rates = new[] { new { FromCurrency = "EUR", ToCurrency = "JPY", Rate = 161m } } }));
        // Each push adds a record rather than replacing the last one, so two pushes give two
        // records, and the conversion below uses the later rate, 161.
        Assert.Equal(2, (await api.Get<PageResult<ExchangeRateRecord>>("api/ExchangeRate/GetRecordPageList?Currency=JPY")).TotalCount);
        Assert.Equal(161m, await api.Get<decimal>("api/Common/CalcExchangeRate?fromCurrency=EUR&toCurrency=JPY"));

        var order = (await api.Get<PageResult<SalesOrderEx>>($"api/Order/GetOrderList?CompanyID={company}")).ResultList[0].ID;
        // The sync payload's `Data` is a JSON string nested inside the JSON body. The reply is
        // JSON whose `state` field reports success.
        Assert.Contains("\"state\":true", await Post("api/DataSync/StoreDataSync", new { DataType = "Payment", Data = new { OrderID = order, Amount = 5m }.ToJsonString() }));
        Assert.Contains("\"state\":true", await Post("api/DataSync/StoreDataSync", new { DataType = "Order", Data = new { CompanyID = company, Lines = new[] { new { PartNo = "WEB-1", Qty = 2, UnitPrice = 3m } } }.ToJsonString() }));
        Assert.Contains("\"state\":true", await Post("api/DataSync/StoreDataSync", new { DataType = "Inquiry", Data = new { BomNo = "WEB-RFQ", Details = new[] { new { PartNo = "W" } } }.ToJsonString() }));
        Assert.Contains("\"state\":true", await Post("api/DataSync/SaleOrderDataSync", new { DataType = "ERPSales", Data = new { CompanyID = company, OrderNo = "ERP-SO-1" }.ToJsonString() }));
        Assert.True((await api.Get<BomUpdateInputDto>($"api/RFQ/GetRFQDetail?BMID={(await api.Get<PageResult<BomMaster>>("api/RFQ/GetList?BomNo=WEB-RFQ")).ResultList[0].BMID}")).IsOnline);
        // Three orders now belong to the customer: the ERP sample order, the storefront order and
        // the ERP sales order.
        Assert.Equal(3, (await api.Get<PageResult<SalesOrderEx>>($"api/Order/GetOrderList?CompanyID={company}")).TotalCount);
        Assert.Single((await api.Get<SalesOrderEx>($"api/Order/GetOrderDetail?orderId={order}")).Payments);

        // An unsupported data type gets `state` false. The failure is then found in three places:
        // the sync log, the exception log and the daily exception list.
        Assert.Contains("\"state\":false", await Post("api/DataSync/StoreDataSync", new { DataType = "Refund", Data = "{}" }));
        Assert.Single((await api.Get<PageResult<DataSyncLogDto>>("api/TraceLog/GetDataSyncLogPage?DataType=Refund&Success=false")).ResultList);
        Assert.Contains((await api.Get<PageResult<ExceptionLog>>("api/ExLog/GetExLogPageList?Message=Refund")).ResultList, e => e.Message.Contains("不支持的数据类型"));
        Assert.Contains(await api.Get<List<DaliyExceptionViewModel>>("api/Daily/GetDailyException"), e => e.Message.Contains("Refund"));
    }
}
