/*
 * Receives sync messages, applies each one through OrderService or RFQService, and logs the
 * outcome. Both entry points go through Apply, which turns the handler's returned text, or a
 * thrown exception's message, into one error string. An empty string means success.
 */
using Newtonsoft.Json;
using TALVARIO.Util;

namespace Valrelio.Application;

/// <summary>门户站消息队列与 ERP 销售数据同步；每条消息写一条 DataSyncLog</summary>
public class StoreDataService : BaseService
{
    public OrderService OrderService { get; set; }
    public RFQService RFQService { get; set; }

    /// <summary>按 DataType 处理 Payment（付款单）、Order（线上订单）或 Inquiry（线上询价单），Data 为其 JSON</summary>
    public async Task<ResultDataModel> DataSync(DataSyncModel model) => await Apply(model, async data => model.DataType switch
    {
        "Payment" => await OrderService.AddPayments(JsonConvert.DeserializeObject<Payments>(data)),
        "Order" => await SaveOrder(data, true),
        "Inquiry" => (await RFQService.SaveRFQOffLine(JsonConvert.DeserializeObject<BomUpdateInputDto>(data), false)).BMID == Guid.Empty ? "保存失败" : "",
        _ => "不支持的数据类型：" + model.DataType
    });

    /// <summary>ERP 销售数据：Data 为销售单（含明细）的 JSON</summary>
    public async Task<ResultDataModel> SalesOrderDataSync(DataSyncModel model) => await Apply(model, data => SaveOrder(data, false));

    async Task<string> SaveOrder(string data, bool online)
    {
        var order = JsonConvert.DeserializeObject<SalesOrderEx>(data);
        // DataSync and SalesOrderDataSync share this method; only the online flag differs between
        // them.
        order.IsOnline = online;
        await OrderService.SaveOrder(order);
        return "";
    }

    async Task<ResultDataModel> Apply(DataSyncModel model, Func<string, Task<string>> apply)
    {
        string error;
        // Null Data is passed on as "".
        try { error = await apply(model.Data ?? ""); }
        catch (Exception ex) { error = ex.Message; }
        // Detaches everything the handler left tracked, so a half-applied change from a failed
        // message is not saved together with the log entry.
        Db.ChangeTracker.Clear();
        // Both Success and State come from whether the error text is empty.
        Save(new DataSyncLog { DataType = model.DataType, Content = model.Data, Success = error == "", Message = error });
        return new ResultDataModel { State = error == "", Message = error };
    }
}
