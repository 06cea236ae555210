/*
 * Manages product descriptions, the keyword-to-replacement table used to rewrite them, and a list
 * of product ids flagged for description updates. Descriptions and keywords come from single saves
 * or spreadsheet imports. UpdateDescriptionAndReplaceKeywords applies every stored keyword to the
 * chosen products' descriptions.
 */
namespace Valrelio.Application;

/// <summary>产品描述、描述关键字和待更新描述的产品</summary>
public class ProductDescriptionService : BaseService
{
    public PageResult<ProductDescription> GetProductDescriptionPageList(ProductDescriptionQuery query) =>
        Db.Set<ProductDescription>().Where(d => query.ProductID == null || d.ProductID == query.ProductID).OrderByDescending(d => d.CreateTime).ToPageResult(query);

    public ProductDescription GetProductDescription(int? id) => Get<ProductDescription>(id);

    public async Task<string> SaveProductDescription(ProductDescription model) => Saved(model);

    public string DeleteProductDescription(int? id) => Delete<ProductDescription>(id);

    /// <summary>导入上传表格（列 ProductID、Description），每个产品一条描述</summary>
    public string BatchImportProductDescription() => Import<ProductDescription>(row =>
    {
        // A row with no positive ProductID counts as a failed row and gets the missing-product-id
        // message.
        if (row.ProductID <= 0) return false;
        // The row updates the product's existing description if there is one, so importing the
        // same product again replaces its text instead of adding a second record.
        var description = Db.Set<ProductDescription>().FirstOrDefault(d => d.ProductID == row.ProductID) ?? new ProductDescription { ProductID = row.ProductID };
        description.Description = row.Description;
        return Save(description) != null;
    }, "缺少产品ID");

    /// <summary>把这些产品描述中的每个关键字换成它的替换词</summary>
    public async Task<string> UpdateDescriptionAndReplaceKeywords(List<int> productIds)
    {
        var keywords = Db.Set<ProductDescriptionKeyword>().ToList();
        // Every keyword is loaded once and then applied to each chosen description in load order.
        // Order matters: with A→B and then B→C, the text A ends up as C.
        foreach (var description in Db.Set<ProductDescription>().Where(d => productIds.Contains(d.ProductID)))
            description.Description = keywords.Aggregate(description.Description ?? "", (text, k) => text.Replace(k.Keyword, k.Replacement ?? ""));
        Db.SaveChanges();
        return "";
    }

    /// <summary>
    /// Each valid row adds a new flag record. This code does not check whether one already exists
    /// for that product.
    /// </summary>
    public async Task<string> UploadNeedUpdateDescProductIds(IFormFile file) =>
        Import<ProductDescriptionNeedUpdate>(row => row.ProductID > 0 && Save(new ProductDescriptionNeedUpdate { ProductID = row.ProductID }) != null, "缺少产品ID", file);

    public async Task<PageResult<ProductDescriptionNeedUpdateDto>> GetProductDescriptionNeedUpdatePage(ProductDescriptionNeedUpdateQueryParam param) =>
        MapPage<ProductDescriptionNeedUpdate, ProductDescriptionNeedUpdateDto>(Db.Set<ProductDescriptionNeedUpdate>().Where(n => param.ProductID == null || n.ProductID == param.ProductID)
            .OrderByDescending(n => n.CreateTime).ToPageResult(param));

    public async Task<string> DelProductDescriptionNeedUpdate(List<Guid> ids) => DeleteAll<ProductDescriptionNeedUpdate>(ids);

    /// <summary>导入上传表格（列 Keyword、Replacement）</summary>
    public async Task<string> UploadProductDescriptionKeywords(IFormFile file) =>
        Import<ProductDescriptionKeyword>(row => !string.IsNullOrEmpty(row.Keyword) && Save(row) != null, "缺少关键字", file);

    public async Task<PageResult<ProductDescriptionKeywordPageListItemDto>> ProductDescriptionKeywordPage(ProductDescriptionKeywordQueryViewModel viewModel) =>
        MapPage<ProductDescriptionKeyword, ProductDescriptionKeywordPageListItemDto>(Db.Set<ProductDescriptionKeyword>().Where(k => string.IsNullOrEmpty(viewModel.Keyword) || k.Keyword.Contains(viewModel.Keyword))
            .OrderByDescending(k => k.CreateTime).ToPageResult(viewModel));

    public async Task<string> AddProductDescriptionKeyword(AddProductDescriptionKeywordViewModel viewModel) => Saved(Map(viewModel, new ProductDescriptionKeyword()));

    public async Task<string> DeleteProductDescriptionKeywords(List<Guid> ids) => DeleteAll<ProductDescriptionKeyword>(ids);
}
