/*
 * Pages product view records newest first, optionally filtered by part number, and removes records
 * by product ID.
 */
namespace Valrelio.Application;

/// <summary>产品浏览记录</summary>
public class ViewedProductService : BaseService
{
    /// <summary>
    /// A null or empty PartNo skips the filter; otherwise the filter is a substring match on
    /// PartNo.
    /// </summary>
    public PageResult<ViewedProduct> GetViewedProductPageList(ViewedProductQuery query) =>
        Db.Set<ViewedProduct>().Where(v => string.IsNullOrEmpty(query.PartNo) || v.PartNo.Contains(query.PartNo)).OrderByDescending(v => v.CreateTime).ToPageResult(query);

    /// <summary>删除这些产品的浏览记录</summary>
    public string DelViewedProduct(int?[] productIds)
    {
        Replace<ViewedProduct>(v => productIds.Contains(v.ProductID), []);
        return "";
    }
}
