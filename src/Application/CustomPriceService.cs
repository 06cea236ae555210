/*
 * Stores one custom price per product, keyed by ProductID: reads and saves look rows up by that
 * ID, and saving updates the existing row or creates one.
 */
namespace Valrelio.Application;

/// <summary>个性化定价，每个产品一条</summary>
public class CustomPriceService : BaseService
{
    public PageResult<CustomPrice> GetCustomPricePageList(CustomPriceQuery query) =>
        Db.Set<CustomPrice>().Where(p => query.ProductID == null || p.ProductID == query.ProductID).OrderByDescending(p => p.CreateTime).ToPageResult(query);

    public CustomPrice GetCustomPrice(int? productID) => Get<CustomPrice>(productID);

    public string SaveCustomPrice(CustomPriceInputDto model) => Saved(Map(model, Get<CustomPrice>(model.ProductID) ?? new CustomPrice()));

    public string DelCustomPrice(int?[] productIDs) => DeleteAll<CustomPrice>(productIDs);
}
