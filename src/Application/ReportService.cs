/*
 * Builds reports over imported daily inquiry and online-order figures, plus a sales analysis over
 * sales orders. The two figure reports load rows in an optional inclusive date range in date order
 * and sum the totals in memory. The import methods write one row per day through Import and
 * Replace. The sales analysis loads the matching orders once and groups that same list three ways.
 */
namespace Valrelio.Application;

/// <summary>询盘、线上订单报表（导入的每日数据）与销售分析</summary>
public class ReportService : BaseService
{
    public async Task<InquiryViewModel> InquiryReport(ReportDateDto dto)
    {
        // A null StartTime or EndTime leaves that side of the range open; if both are null, every
        // day is loaded.
        var items = Db.Set<InquiryFigure>().Where(f => (dto.StartTime == null || f.Date >= dto.StartTime) && (dto.EndTime == null || f.Date <= dto.EndTime)).OrderBy(f => f.Date).ToList();
        return new InquiryViewModel { Total = items.Sum(f => f.Count), Items = items };
    }

    /// <summary>导入上传表格（列 Date、Count），同一天的数据覆盖</summary>
    public async Task<string> ImportInquiry() => Import<InquiryFigure>(row =>
    {
        // The time of day is dropped from the row date, so the filter and the new row use the same
        // day key as the stored figures. Returning true counts the row as accepted.
        Replace<InquiryFigure>(f => f.Date == row.Date.Date, [new InquiryFigure { Date = row.Date.Date, Count = row.Count }]);
        return true;
    }, "无效");

    public async Task<OnlineOrderViewModel> OnlineOrderReport(ReportDateDto dto)
    {
        var items = Db.Set<OnlineOrderFigure>().Where(f => (dto.StartTime == null || f.Date >= dto.StartTime) && (dto.EndTime == null || f.Date <= dto.EndTime)).OrderBy(f => f.Date).ToList();
        // Order counts and amounts are summed over the loaded rows; an empty range gives zero for
        // both.
        return new OnlineOrderViewModel { TotalOrders = items.Sum(f => f.OrderCount), TotalAmount = items.Sum(f => f.Amount), Items = items };
    }

    /// <summary>导入上传表格（列 Date、OrderCount、Amount），同一天的数据覆盖</summary>
    public async Task<string> ImportOnlineOrder() => Import<OnlineOrderFigure>(row =>
    {
        Replace<OnlineOrderFigure>(f => f.Date == row.Date.Date, [new OnlineOrderFigure { Date = row.Date.Date, OrderCount = row.OrderCount, Amount = row.Amount }]);
        return true;
    }, "无效");

    /// <summary>未取消订单按业务员、月份、国家汇总订单数和金额</summary>
    public async Task<SalesAnalysisData> GetSalesAnalysisReport(SalesAnalysisReportDto dto)
    {
        // Cancelled orders are left out. A null date bound or a null SalerID turns that filter
        // off.
        var orders = Db.Set<SalesOrder>().Where(o => o.State != OrderService.Cancelled && (dto.StartTime == null || o.CreateTime >= dto.StartTime) && (dto.EndTime == null || o.CreateTime <= dto.EndTime)
            && (dto.SalerID == null || o.SalerID == dto.SalerID)).ToList();
        // Groups the loaded orders by the key selector, and a null key lands in the "" group.
        // Groups are sorted by key. For example, three orders of 10, 20 and 30 under one key give
        // OrderCount 3 and Amount 60.
        List<SalesAnalysisItem> By(Func<SalesOrder, string> key) => orders.GroupBy(o => key(o) ?? "").OrderBy(g => g.Key)
            .Select(g => new SalesAnalysisItem { Key = g.Key, OrderCount = g.Count(), Amount = g.Sum(o => o.TotalAmount) }).ToList();
        // Month keys use the yyyy-MM format, so sorting by key puts months in time order. Saler
        // and country names are looked up for each order through Get, and ?. sends a missing user,
        // company or region to the "" group.
        return new SalesAnalysisData
        {
            BySaler = By(o => Get<AdminUser>(o.SalerID)?.UserName),
            ByMonth = By(o => o.CreateTime.ToString("yyyy-MM")),
            ByCountry = By(o => Get<Region>(Get<Company>(o.CompanyID)?.CountryID)?.Name)
        };
    }
}
