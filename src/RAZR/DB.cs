/*
 * Paging types: a query base with 1-based PageIndex and PageSize, and a result holding the total
 * and one page.
 */
namespace RAZR.DB;

/// <summary>分页查询基类</summary>
public class PageQuery
{
    public int PageIndex { get; set; } = 1;
    public int PageSize { get; set; } = 20;
}

/// <summary>分页结果</summary>
public class PageResult<T>
{
    public int TotalCount { get; set; }
    public List<T> ResultList { get; set; } = new();
}

public static class PageExtensions
{
    public static PageResult<T> ToPageResult<T>(this IQueryable<T> source, PageQuery query)
    {
        // Null or values below 1 fall back; page 3 of size 20 skips 40 rows.
        int index = Math.Max(query?.PageIndex ?? 1, 1), size = Math.Max(query?.PageSize ?? 20, 1);
        return new PageResult<T> { TotalCount = source.Count(), ResultList = source.Skip((index - 1) * size).Take(size).ToList() };
    }
}
