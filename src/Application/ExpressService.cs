/*
 * Adds, updates, deletes and pages courier companies; adding maps the input onto a new Express,
 * and updating maps it onto the stored one.
 */
namespace Valrelio.Application;

/// <summary>快递公司</summary>
public class ExpressService : BaseService
{
    public async Task<string> AddExpressAsync(AddExpressDto dto) => Saved(Map(dto, new Express()));

    public async Task<string> UpdateExpressAsync(UpdateExpressDto dto)
    {
        // An unknown ID returns a not-found message instead of creating a row.
        if (Get<Express>(dto.ID) is not { } express) return "记录不存在";
        Save(Map(dto, express));
        return "";
    }

    public async Task<string> DelExpressAsync(Guid id) => Delete<Express>(id);

    public async Task<PageResult<Express>> GetExpressPageListAsync(GetExpressPageListDto dto) =>
        Db.Set<Express>().Where(e => string.IsNullOrEmpty(dto.Name) || e.Name.Contains(dto.Name)).OrderByDescending(e => e.CreateTime).ToPageResult(dto);
}
