/*
 * Builds the sales detail report: order lines joined to their orders, cancelled orders left out,
 * filtered by date range, salesperson and order number, newest order first. Each row on the page
 * is then filled in with customer, country, salesperson, paid amount and follow records, with its
 * own lookups per row.
 */
namespace Valrelio.Application;

/// <summary>销售明细报表：每条订单明细一行，带订单、付款和跟进记录</summary>
public class FinancialService : BaseService
{
    /// <summary>按条件分页；all 为真时返回全部行</summary>
    public async Task<PageResult<SalesDetailReportModel>> GetSalesDetailReportAsync(SalesDetailReportDto dto, bool all)
    {
        var rows = from line in Db.Set<SalesOrderLine>()
                   join order in Db.Set<SalesOrder>() on line.OrderID equals order.ID
                   where order.State != OrderService.Cancelled && (dto.StartTime == null || order.CreateTime >= dto.StartTime) && (dto.EndTime == null || order.CreateTime <= dto.EndTime)
                       && (dto.SalerID == null || order.SalerID == dto.SalerID) && (string.IsNullOrEmpty(dto.OrderNo) || order.OrderNo.Contains(dto.OrderNo))
                   orderby order.CreateTime descending, line.PartNo
                   select new { line, order };
        // With all set, a single page of up to int.MaxValue rows replaces the caller's paging.
        var page = rows.ToPageResult(all ? new PageQuery { PageSize = int.MaxValue } : dto);
        return new PageResult<SalesDetailReportModel>
        {
            TotalCount = page.TotalCount,
            ResultList = page.ResultList.Select(r =>
            {
                var company = Get<Company>(r.order.CompanyID);
                var saler = Get<AdminUser>(r.order.SalerID);
                // Line values are mapped first, and order values are mapped onto that result
                // afterwards.
                var row = Map(r.order, Map(r.line, new SalesDetailReportModel()));
                (row.Date, row.CustomerName, row.SalesName, row.SalesRemarks) = (r.order.CreateTime, company?.CompanyName, saler?.RealName ?? saler?.UserName, r.order.Remark);
                row.Country = Get<Region>(company?.CountryID)?.Name;
                // Payments are summed in memory; an order with none gives 0.
                row.ActualAmount = Db.Set<Payments>().Where(p => p.OrderID == r.order.ID).AsEnumerable().Sum(p => p.ActualAmount);
                // Follow records are linked by a BillID equal to the order ID, oldest first.
                row.FollowRecords = Db.Set<FollowRecord>().Where(f => f.BillID == r.order.ID).OrderBy(f => f.CreateTime).ToList();
                return row;
            }).ToList()
        };
    }
}
