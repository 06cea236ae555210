/*
 * Computes static statistics over inquiry (BOM) masters and their details. Each call opens and
 * disposes its own ValrelioDbContext. Masters applies the shared company, saler and date filters.
 * The per-day counts use all details of those masters, while the no-stock counts use only
 * out-of-stock details, grouped by Count either per day or per part number.
 */
namespace Valrelio.Application;

/// <summary>询价统计（控制器以静态成员调用，数据库上下文不经依赖注入）</summary>
public class RfqStatisticService : BaseService
{
    /// <summary>
    /// Each null query field turns its filter off; the date bounds are inclusive.
    /// </summary>
    static List<BomMaster> Masters(ValrelioDbContext db, BomQuery q) => db.Set<BomMaster>().Where(b => (q.CompanyID == null || b.CompanyID == q.CompanyID) && (q.SalerID == null || b.SalerID == q.SalerID)
        && (q.StartTime == null || b.CreateTime >= q.StartTime) && (q.EndTime == null || b.CreateTime <= q.EndTime)).ToList();

    static List<BomDetail> NoStock(BomQuery query)
    {
        using var db = new ValrelioDbContext();
        var ids = Masters(db, query).Select(m => m.BMID).ToList();
        return db.Set<BomDetail>().Where(d => ids.Contains(d.BMID) && d.InStock == false).ToList();
    }

    /// <summary>每天的询价单数和明细数</summary>
    public static List<BomDataModel> GetRfqStatisticList(BomQuery query)
    {
        using var db = new ValrelioDbContext();
        var masters = Masters(db, query);
        var ids = masters.Select(m => m.BMID).ToList();
        // Only the master IDs of the details are loaded. Each day then counts the IDs that belong
        // to its masters, so two masters with 3 and 4 details give RfqCount 2 and DetailCount 7.
        var details = db.Set<BomDetail>().Where(d => ids.Contains(d.BMID)).Select(d => d.BMID).ToList();
        return masters.GroupBy(m => m.CreateTime.ToString("yyyy-MM-dd")).OrderBy(g => g.Key)
            .Select(g => new BomDataModel { Date = g.Key, RfqCount = g.Count(), DetailCount = details.Count(id => g.Any(m => m.BMID == id)) }).ToList();
    }

    /// <summary>每天的无货明细数</summary>
    public static ErpRfqStatistic GetNostockDayStatisticList(BomQuery query) => Count(NoStock(query), d => d.CreateTime.ToString("yyyy-MM-dd"), false);

    /// <summary>最常无货的料号（次数多的在前）</summary>
    public static ErpRfqStatistic GetNostockProductList(BomQuery query) => Count(NoStock(query), d => d.PartNo, true);

    static ErpRfqStatistic Count(List<BomDetail> details, Func<BomDetail, string> key, bool byCount)
    {
        var items = details.GroupBy(key).Select(g => new StatisticItem { Key = g.Key, Count = g.Count() });
        // Total counts details, not groups. With byCount, the most frequent keys come first and
        // ties are broken by key. Otherwise keys sort ascending, which for yyyy-MM-dd keys is date
        // order.
        return new ErpRfqStatistic { Total = details.Count, Items = (byCount ? items.OrderByDescending(i => i.Count).ThenBy(i => i.Key) : items.OrderBy(i => i.Key)).ToList() };
    }
}
