/*
 * Handles RFQs (BomMaster with BomDetail lines) through their life. Save them online or offline,
 * follow up, mark stock and send the quote email, which sets the RFQ to Quoted. An order can be
 * built from quoted or chosen lines, which sets it to Ordered. RFQs and their lines can also be
 * sent to the ERP, cancelled, moved to another salesperson or turned into offline RFQs. Most
 * header changes go through Change, which saves and, when given a message, writes a business log
 * entry.
 */
namespace Valrelio.Application;

/// <summary>询价单：列表、保存、跟进、报价、生成订单、ERP 同步、作废、转移</summary>
public class RFQService : BaseService
{
    /// <summary>
    /// These are BomMaster.State codes. A BomDetail State of 0 marks a valid line, and
    /// CancelRFQDetail sets 1.
    /// </summary>
    public const int Quoted = 1, Ordered = 2, Cancelled = 3;

    public ErpService Erp { get; set; }
    public LogService LogService { get; set; }
    public OrderService OrderService { get; set; }
    public MessageTemplateService MessageTemplateService { get; set; }

    /// <summary>
    /// Every filter is optional, and the same master filter drives both the RFQ list and the detail
    /// list.
    /// </summary>
    IQueryable<BomMaster> Masters(BomQuery q) => Db.Set<BomMaster>().Where(b => (q.BMID == null || b.BMID == q.BMID) && (string.IsNullOrEmpty(q.BomNo) || b.BomNo.Contains(q.BomNo))
        && (q.CompanyID == null || b.CompanyID == q.CompanyID) && (q.SalerID == null || b.SalerID == q.SalerID) && (q.State == null || b.State == q.State)
        && (q.StartTime == null || b.CreateTime >= q.StartTime) && (q.EndTime == null || b.CreateTime <= q.EndTime));

    public PageResult<BomMaster> GetList(BomQuery query) => Masters(query).OrderByDescending(b => b.CreateTime).ToPageResult(query);

    public PageResult<BomDetailOutputDto> GetDetailList(BomQuery query)
    {
        var masters = Masters(query);
        // Paging is done on detail rows, so one RFQ's lines can span pages.
        var page = Db.Set<BomDetail>().Where(d => masters.Any(m => m.BMID == d.BMID)).OrderByDescending(d => d.CreateTime).ThenBy(d => d.PartNo).ToPageResult(query);
        var result = MapPage<BomDetail, BomDetailOutputDto>(page);
        // BomNo is looked up once per row on the current page.
        result.ResultList.ForEach(d => d.BomNo = Get<BomMaster>(d.BMID)?.BomNo);
        return result;
    }

    List<BomDetail> Details(Guid bmid) => Db.Set<BomDetail>().Where(d => d.BMID == bmid).OrderBy(d => d.CreateTime).ThenBy(d => d.PartNo).ToList();

    public BomUpdateInputDto GetRFQDetail(BomQuery query) => Get<BomMaster>(query.BMID) is { } m ? Map(m, new BomUpdateInputDto { Details = Details(m.BMID) }) : null;

    public List<FollowRecord> GetFollowRecord(Guid? bmid) => OrderService.GetFollowRecord(bmid);

    public async Task<string> SaveRFQDetail(List<BomDetail> list)
    {
        list.ForEach(d => Save(d));
        return "";
    }

    /// <summary>
    /// A null log message means Change writes no business log entry.
    /// </summary>
    public async Task<string> UpdateFollowState(RFQFollowStateDto dto) => Change(dto.BMID, m => m.FollowState = dto.FollowState, null);

    public async Task<string> MarkStock(MarkStockInputDto dto)
    {
        foreach (var detail in Db.Set<BomDetail>().Where(d => dto.BDIDs.Contains(d.BDID))) detail.InStock = dto.InStock;
        Db.SaveChanges();
        return "";
    }

    public bool UpdateQuoteAttachment(UpdateQuoteAttachmentInputDto dto) => Change(dto.BMID, m => m.QuoteAttachment = dto.Attachment, null) == "";

    /// <summary>模板数据：询价单字段加上 Lines（有效明细及报价的文字列表）</summary>
    object MailData(BomMaster m) => new
    {
        m.BomNo, m.ContactName, m.Email,
        Lines = string.Join("<br/>", Details(m.BMID).Where(d => d.State == 0).Select(d => $"{d.PartNo} {d.Manufacturer} x{d.Quantity} {d.QuotePrice}"))
    };

    /// <summary>用模板 Quote 渲染报价邮件</summary>
    public TemplateMessage PreviewQuote(PreviewQuoteInputDto result) => Get<BomMaster>(result.BMID) is { } m ? MessageTemplateService.Render("Quote", m.Email, MailData(m)) : null;

    /// <summary>发送报价邮件，把有报价的明细和询价单标为已报价</summary>
    public async Task<string> SureQuote(SureQuoteInputDto result)
    {
        var message = PreviewQuote(result);
        var sent = message == null ? "询价单或报价模板不存在" : MessageTemplateService.Send(message);
        // Lines and the RFQ are marked quoted only when Send returns an empty string.
        return sent != "" ? sent : MarkQuoted(result.BMID);
    }

    string MarkQuoted(Guid bmid)
    {
        // Only valid lines that have a quote price get the Quoted flag. This method saves nothing
        // itself; Change, called next, runs SaveChanges.
        Details(bmid).Where(d => d.State == 0 && d.QuotePrice != null).ToList().ForEach(d => d.Quoted = true);
        return Change(bmid, m => m.State = Quoted, "确认报价");
    }

    /// <summary>线下确认报价：标为已报价并用有报价的明细生成订单，返回订单 ID</summary>
    public async Task<Guid?> SureQuoteOffLine(SureQuoteOffLineDto dto)
    {
        if (Get<BomMaster>(dto.BMID) == null) return null;
        MarkQuoted(dto.BMID);
        // The order takes every line flagged Quoted, including lines flagged in earlier quotes.
        return await MakeOrder(Details(dto.BMID).Where(d => d.Quoted).ToList());
    }

    public async Task<string> ResendRFQ(Guid? bmid)
    {
        var message = Get<BomMaster>(bmid) is { } m ? MessageTemplateService.Render("RFQReceived", m.Email, MailData(m)) : null;
        return message == null ? "询价单或询价成功邮件模板不存在" : MessageTemplateService.Send(message);
    }

    /// <summary>把这些明细发送至 ERP</summary>
    public string DataSync(Guid?[] bdids) => Erp.Post("/RFQDetail", Db.Set<BomDetail>().Where(d => bdids.Contains(d.BDID)).ToList());

    public string GenerateOrder(List<Guid?> bdids)
    {
        var details = Db.Set<BomDetail>().Where(d => bdids.Contains(d.BDID) && d.State == 0).ToList();
        // The selection must contain valid lines, all from one RFQ.
        if (details.Count == 0 || details.Select(d => d.BMID).Distinct().Count() > 1) return "请选择同一询价单的有效明细";
        return MakeOrder(details).Result == null ? "生成订单失败" : "";
    }

    /// <summary>用同一询价单的明细生成销售单（单价取报价，没有时取目标价），询价单标为已生成订单</summary>
    async Task<Guid?> MakeOrder(List<BomDetail> details)
    {
        if (details.Count == 0) return null;
        var master = Get<BomMaster>(details[0].BMID);
        var orderId = await OrderService.SaveOrder(new SalesOrderEx
        {
            CompanyID = master.CompanyID, SalerID = master.SalerID, Currency = "USD", Remark = "询价单 " + master.BomNo,
            Lines = details.Select(d => new SalesOrderLine { PartNo = d.PartNo, Qty = d.Quantity, UnitPrice = d.QuotePrice ?? d.TargetPrice ?? 0 }).ToList()
        });
        // The log entry names the new order id.
        Change(master.BMID, m => m.State = Ordered, "生成订单 " + orderId);
        return orderId;
    }

    /// <summary>把询价单（含明细）发送至 ERP；ERP 不接受时抛出异常</summary>
    public async Task SyncRFQData(Guid bmid)
    {
        // A missing RFQ throws ArgumentException. Any non-empty ERP reply is raised as
        // InvalidOperationException.
        var result = Erp.Post("/RFQ", GetRFQDetail(new BomQuery { BMID = bmid }) ?? throw new ArgumentException("询价单不存在"));
        if (result != "") throw new InvalidOperationException(result);
    }

    /// <summary>作废询价单；已生成订单的不能作废</summary>
    public async Task<string> CancelRFQOrder(Guid? bmid) =>
        Get<BomMaster>(bmid) is { State: Ordered } ? "已生成订单的询价单不能作废" : Change(bmid ?? Guid.Empty, m => m.State = Cancelled, "作废询价单");

    public async Task<string> CancelRFQDetail(BomDetailIDto dto)
    {
        foreach (var detail in Db.Set<BomDetail>().Where(d => dto.BDIDs.Contains(d.BDID))) detail.State = 1;
        Db.SaveChanges();
        return "";
    }

    public async Task<string> MoveSalerOfRFQ(MoveSalerDto dto)
    {
        if (Get<AdminUser>(dto.SalerID) == null) return "业务员不存在";
        // Each RFQ is changed and logged on its own, and the result for each id is ignored.
        dto.Ids.ForEach(id => Change(id, m => m.SalerID = dto.SalerID, $"转给业务员 {dto.SalerID}"));
        return "";
    }

    /// <summary>保存询价单并以提交的明细替换原明细；offLine 为真时是线下询价单</summary>
    public async Task<BomUpdateInputDto> SaveRFQOffLine(BomUpdateInputDto model, bool offLine)
    {
        // Maps onto the stored RFQ when BMID is found, or onto a new one otherwise.
        var master = Map(model, Get<BomMaster>(model.BMID) ?? new BomMaster());
        // A number is generated only when none is set, so an existing RFQ keeps its number.
        master.BomNo ??= "RFQ" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        master.IsOnline = !offLine;
        model.BMID = (Guid)Save(master);
        var now = DateTime.Now;
        // Every saved detail gets a fresh BDID and the same CreateTime, so line ids change on each
        // save.
        Replace<BomDetail>(d => d.BMID == model.BMID, model.Details.Select(d => { (d.BDID, d.BMID, d.CreateTime) = (Guid.NewGuid(), model.BMID, now); return d; }));
        return model;
    }

    /// <summary>线上询价单转为线下</summary>
    public async Task<string> Transfer(BomTransferDto dto) =>
        Get<BomMaster>(dto.BMID) is { IsOnline: false } ? "询价单已是线下询价单" : Change(dto.BMID, m => m.IsOnline = false, "转为线下询价单");

    /// <summary>修改询价单并记业务日志（log 为空时不记）</summary>
    string Change(Guid bmid, Action<BomMaster> change, string log)
    {
        if (Get<BomMaster>(bmid) is not { } master) return "询价单不存在";
        change(master);
        Db.SaveChanges();
        if (log != null) LogService.AddBusinessOperationLog("RFQ", bmid, log);
        return "";
    }

    /// <summary>保存 ERP 推送的询价单（含明细）</summary>
    public string PushRFQData(ErpToMallBomMaster result)
    {
        // Blocks on the async save and returns an empty string once it finishes.
        SaveRFQOffLine(result, !result.IsOnline).Wait();
        return "";
    }
}
