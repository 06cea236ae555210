/*
 * Stores the statistic settings as a JSON list in the Config row with code StatisticSetting. It
 * also ranks salers by inquiries: masters in the inclusive date range are grouped by SalerID in
 * memory. Each group counts all of its masters and those in the Quoted and Ordered states, and
 * groups are sorted by inquiry count before paging. A saler that Get does not find is shown with
 * an empty name.
 */
using Newtonsoft.Json;

namespace Valrelio.Application;

/// <summary>统计设置（存为代码 StatisticSetting 的配置）与业务员询价统计</summary>
public class StatisticService : BaseService
{
    const string Code = "StatisticSetting";

    /// <summary>
    /// The stored list is replaced as a whole, and the first save creates the row.
    /// </summary>
    public async Task<string> SaveStatisticSetting(List<StatisticSettingDto> list)
    {
        var config = Db.Set<Config>().FirstOrDefault(c => c.ConfigCode == Code) ?? new Config { ConfigCode = Code, ConfigName = "统计设置" };
        config.Value = JsonConvert.SerializeObject(list);
        Save(config);
        return "";
    }

    /// <summary>
    /// A missing row reads as "[]", which is an empty list.
    /// </summary>
    public async Task<List<StatisticSettingDto>> GetStatisticSetting() =>
        JsonConvert.DeserializeObject<List<StatisticSettingDto>>(Db.Set<Config>().FirstOrDefault(c => c.ConfigCode == Code)?.Value ?? "[]");

    /// <summary>各业务员的询价单数、已报价数和已生成订单数</summary>
    public async Task<PageResult<RfqStatisticListItemDto>> GetRfqStatisticListPage(RfqStatisticQueryParam param) =>
        Db.Set<BomMaster>().Where(b => (param.StartTime == null || b.CreateTime >= param.StartTime) && (param.EndTime == null || b.CreateTime <= param.EndTime)).AsEnumerable()
            .GroupBy(b => b.SalerID).Select(g => new RfqStatisticListItemDto
            {
                SalerName = Get<AdminUser>(g.Key)?.UserName ?? "", RfqCount = g.Count(), QuotedCount = g.Count(b => b.State == RFQService.Quoted), OrderedCount = g.Count(b => b.State == RFQService.Ordered)
            }).OrderByDescending(s => s.RfqCount).AsQueryable().ToPageResult(param);
}
