/*
 * Keeps new-arrival entries: a paged list filtered by part number substring and ordered newest
 * first, plus get, save and delete by id. Saving maps the input onto the existing entry or onto a
 * new one.
 */
namespace Valrelio.Application;

/// <summary>新品到货</summary>
public class NewArrivalService : BaseService
{
    public PageResult<NewArrival> GetPageList(NewArrivalQuery query) =>
        Db.Set<NewArrival>().Where(n => string.IsNullOrEmpty(query.PartNo) || n.PartNo.Contains(query.PartNo)).OrderByDescending(n => n.CreateTime).ToPageResult(query);

    public NewArrival GetNewArrival(Guid? id) => Get<NewArrival>(id);
    public Guid? SaveNewArrival(Guid? id, NewArrivalInputDto model) => (Guid)Save(Map(model, Get<NewArrival>(id) ?? new NewArrival()));
    public string DeleteNewArrival(Guid? id) => Delete<NewArrival>(id);
}
