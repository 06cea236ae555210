/*
 * Reports per-day inquiry counts from BomMaster creation times, and groups one day's exception
 * logs by message.
 */
namespace Valrelio.Application;

/// <summary>每日询盘占比与每日异常</summary>
public class DailyService : BaseService
{
    /// <summary>区间内每天的询价单数及其占区间总数的比例</summary>
    public async Task<List<DailyInquirieViewModel>> GetDailyInquirieAsync(DailyInquirieDto dto)
    {
        // Only creation times are fetched; grouping by the yyyy-MM-dd text happens in memory, and
        // EndTime is inclusive.
        var days = Db.Set<BomMaster>().Where(b => (dto.StartTime == null || b.CreateTime >= dto.StartTime) && (dto.EndTime == null || b.CreateTime <= dto.EndTime))
            .Select(b => b.CreateTime).AsEnumerable().GroupBy(t => t.ToString("yyyy-MM-dd")).OrderBy(g => g.Key).ToList();
        var total = days.Sum(g => g.Count());
        // Share is the day's count over the range total, rounded to 4 places: 3 of 8 gives 0.375.
        // With no rows the list is empty, so the division never runs.
        return days.Select(g => new DailyInquirieViewModel { Date = g.Key, Count = g.Count(), Share = Math.Round((decimal)g.Count() / total, 4) }).ToList();
    }

    /// <summary>某天（默认今天）的异常日志，按首行归并</summary>
    public List<DaliyExceptionViewModel> GetDailyException(DailyExDto dto)
    {
        var day = (dto.Date ?? DateTime.Today).Date;
        // The window is the whole day from midnight up to the next midnight; messages group by
        // their trimmed first line, and a null message falls in the empty group.
        return Db.Set<ExceptionLog>().Where(e => e.CreateTime >= day && e.CreateTime < day.AddDays(1)).AsEnumerable()
            .GroupBy(e => (e.Message ?? "").Split('\n')[0].Trim()).Select(g => new DaliyExceptionViewModel { Message = g.Key, Count = g.Count(), LastTime = g.Max(e => e.CreateTime) })
            .OrderByDescending(e => e.Count).ToList();
    }
}
