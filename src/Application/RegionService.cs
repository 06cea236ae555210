/*
 * Lists, reads, saves and deletes regions; the list filters by a name substring when one is given
 * and orders by Sort.
 */
namespace Valrelio.Application;

/// <summary>国家与地区</summary>
public class RegionService : BaseService
{
    public PageResult<Region> GetPageList(RegionQuery query) =>
        Db.Set<Region>().Where(r => string.IsNullOrEmpty(query.Name) || r.Name.Contains(query.Name)).OrderBy(r => r.Sort).ToPageResult(query);

    public Region GetRegion(int id) => Get<Region>(id);
    /// <summary>
    /// Maps the input onto the stored region when id finds one, otherwise onto a new region, and
    /// returns Save's key cast to int.
    /// </summary>
    public int? SaveRegion(int? id, RegionInputDto model) => (int)Save(Map(model, Get<Region>(id) ?? new Region()));
    public string DelRegion(int id) => Delete<Region>(id);
}
