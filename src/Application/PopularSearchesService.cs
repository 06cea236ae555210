/*
 * Keeps the list of popular search terms. Callers can add a batch, page through the terms by
 * keyword and delete them by id.
 */
namespace Valrelio.Application;

/// <summary>热门搜索</summary>
public class PopularSearchesService : BaseService
{
    public string AddPopularSearches(List<PopularSearchIDto> list)
    {
        list.ForEach(p => Save(Map(p, new PopularSearches())));
        return "";
    }

    /// <summary>
    /// Sorts by Sort ascending, then newest first among entries with the same Sort value.
    /// </summary>
    public PageResult<PopularSearches> GetPopularSearchesPageList(PopularSearchesQuery query) =>
        Db.Set<PopularSearches>().Where(p => string.IsNullOrEmpty(query.Keyword) || p.Keyword.Contains(query.Keyword)).OrderBy(p => p.Sort).ThenByDescending(p => p.CreateTime).ToPageResult(query);

    public string DelPopularSearches(int?[] ids) => DeleteAll<PopularSearches>(ids);
}
