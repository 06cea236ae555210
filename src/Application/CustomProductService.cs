/*
 * Keeps per-product custom settings (SKU, classification and display order) locally, pushes new
 * ones to the ERP, and lists them with any custom price. In the list, the ProductID filter
 * compares as text, so 12 matches 123 and 412, and the SKU filter is a LIKE pattern, so % and _
 * inside it act as wildcards. CustomPrice is the first matching price, or null when the product
 * has none.
 */
using Microsoft.EntityFrameworkCore;

namespace Valrelio.Application;

/// <summary>个性化产品：新增时改变产品的个性化分类并批量同步至 ERP</summary>
public class CustomProductService : BaseService
{
    public ErpService Erp { get; set; }

    public string AddCustomProducts(CustomProductListInputDto result)
    {
        // Upserts each item by ProductID before posting the whole list; the ERP reply string is
        // the result.
        result.Items.ForEach(i => Save(Map(i, Get<CustomProduct>(i.ProductID) ?? new CustomProduct())));
        return Erp.Post("/CustomProduct", result.Items);
    }

    /// <summary>可按 ProductID、SKU 模糊查询（SKU 不区分大小写）</summary>
    public async Task<PageResult<CustomProductEx>> GetCustomProductPageList(CustomProductQuery query) =>
        Db.Set<CustomProduct>().Where(p => (query.ProductID == null || p.ProductID.ToString().Contains(query.ProductID.ToString())) && (string.IsNullOrEmpty(query.SKU) || EF.Functions.Like(p.SKU, $"%{query.SKU}%")))
            .OrderBy(p => p.Sort).Select(p => new CustomProductEx
            {
                ProductID = p.ProductID, SKU = p.SKU, Classification = p.Classification, Sort = p.Sort,
                CustomPrice = Db.Set<CustomPrice>().Where(c => c.ProductID == p.ProductID).Select(c => (decimal?)c.Price).FirstOrDefault()
            }).ToPageResult(query);

    public CustomProduct GetCustomProduct(int productID) => Get<CustomProduct>(productID);

    /// <summary>只更新分类摆放顺序</summary>
    public string UpdateCustomProductList(CustomProductListInputDto result)
    {
        // IDs with no row are skipped; only Sort changes, written by the SaveChanges call below.
        result.Items.ForEach(i => { if (Get<CustomProduct>(i.ProductID) is { } p) p.Sort = i.Sort; });
        Db.SaveChanges();
        return "";
    }

    public string UpdateCustomProduct(int productID, CustomProductInputDto model)
    {
        if (Get<CustomProduct>(productID) is not { } product) return "记录不存在";
        // ProductID is set again after mapping, so the productID argument, not the model, decides
        // which product the row belongs to.
        Map(model, product).ProductID = productID;
        Db.SaveChanges();
        return "";
    }

    public string DelCustomProduct(CustomProductListInputDto result) => DeleteAll<CustomProduct>(result.Items.Select(i => i.ProductID));
}
