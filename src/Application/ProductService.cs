/*
 * Serves the admin product screens. Products are paged through a projection that adds the
 * manufacturer name. A part-number autocomplete can hide stock, price and URL, and the full
 * product list can be exported for parts platforms. Promotion products (TProduct) can be imported,
 * retagged with a site, deleted and exported to Excel. Daily out-of-stock products, region
 * products and products without a price are also covered.
 */
using MiniExcelLibs;
using RAZR.Util;

namespace Valrelio.Application;

/// <summary>产品列表与导出、平台价格、推广产品、每日无货产品、区域产品</summary>
public class ProductService : BaseService
{
    /// <summary>
    /// A subquery fills in the manufacturer name, which is null when no manufacturer matches
    /// ManufacturerID.
    /// </summary>
    IQueryable<ProductEx> Products => Db.Set<Product>().Select(p => new ProductEx
    {
        ID = p.ID, PartNo = p.PartNo, ManufacturerID = p.ManufacturerID, CategoryID = p.CategoryID, Stock = p.Stock, Price = p.Price, Url = p.Url, CreateTime = p.CreateTime,
        ManufacturerName = Db.Set<Manufacturer>().Where(m => m.ID == p.ManufacturerID).Select(m => m.Name).FirstOrDefault()
    });

    public async Task<PageResult<ProductEx>> GetList(ProductQuery query) =>
        Products.Where(p => (string.IsNullOrEmpty(query.PartNo) || p.PartNo.Contains(query.PartNo)) && (query.ManufacturerID == null || p.ManufacturerID == query.ManufacturerID)
            && (query.CategoryID == null || p.CategoryID == query.CategoryID) && (query.InStock == null || (p.Stock > 0) == query.InStock))
            .OrderByDescending(p => p.CreateTime).ToPageResult(query);

    /// <summary>料号以 partNo 开头的前 limit 个产品；库存、价格、页面地址只在要求时给出</summary>
    public async Task<List<ProductEx>> AutoPart(string partNo, bool needQty, bool needPrice, bool needUrl, int limit)
    {
        // A null prefix becomes an empty string, so the first limit products by part number are
        // returned.
        var list = Products.Where(p => p.PartNo.StartsWith(partNo ?? "")).OrderBy(p => p.PartNo).Take(limit).ToList();
        // Fields are cleared after loading, so unrequested values never reach the caller even
        // though the query read them.
        list.ForEach(p => (p.Stock, p.Price, p.Url) = (needQty ? p.Stock : null, needPrice ? p.Price : null, needUrl ? p.Url : null));
        return list;
    }

    /// <summary>
    /// The custom price is looked up by the product id. Without one the method returns null, and a
    /// missing product leaves PartNo null.
    /// </summary>
    public CustomPriceOutputDto GetProductPrice(int? productID) =>
        Get<CustomPrice>(productID) is { } price ? Map(price, new CustomPriceOutputDto { PartNo = Get<Product>(productID)?.PartNo }) : null;

    public async Task<PageResult<ProductPrice>> GetProductPricePageList(ProductPriceQuery query) =>
        Db.Set<ProductPrice>().Where(p => string.IsNullOrEmpty(query.PartNo) || p.PartNo.Contains(query.PartNo)).OrderByDescending(p => p.CreateTime).ToPageResult(query);

    /// <summary>
    /// The page list and ExportTProduct share this query, so both use the same filters and
    /// newest-first order.
    /// </summary>
    IQueryable<TProduct> TProducts(string partNo, string ownSite) =>
        Db.Set<TProduct>().Where(p => (string.IsNullOrEmpty(partNo) || p.PartNo.Contains(partNo)) && (string.IsNullOrEmpty(ownSite) || p.OwnSite == ownSite)).OrderByDescending(p => p.CreateTime);

    public PageResult<TProduct> GetOProductPageList(TProductQuery query) => TProducts(query.PartNo, query.OwnSite).ToPageResult(query);

    /// <summary>导入上传表格（列 PartNo、ManufacturerName、OwnSite）；返回缺少料号的行号</summary>
    public async Task<string> BatchImportTProduct() => Import<TProduct>(row => !string.IsNullOrWhiteSpace(row.PartNo) && Save(row) != null, "缺少料号");

    public async Task<string> BatchUpdateOwnSiteTProduct(TProductUpdateIDto dto)
    {
        // Ids with no matching product are skipped.
        foreach (var product in Db.Set<TProduct>().Where(p => dto.Ids.Contains(p.ID))) product.OwnSite = dto.OwnSite;
        Db.SaveChanges();
        return "";
    }

    public async Task<string> BatchDeleteTProductByID(int?[] ids) => DeleteAll<TProduct>(ids);

    public async Task<string> BatchDeleteTProductByOwnSite(string ownSite)
    {
        // Passes an empty replacement set for every promotion product tagged with this site.
        Replace<TProduct>(p => p.OwnSite == ownSite, []);
        return "";
    }

    public async Task<PageResult<DailyNoStockProductPageListItemDto>> DailyNoStockProductPage(DailyNoStockProductPageQueryDto query) =>
        MapPage<DailyNoStockProduct, DailyNoStockProductPageListItemDto>(Db.Set<DailyNoStockProduct>().Where(p => (string.IsNullOrEmpty(query.PartNo) || p.PartNo.Contains(query.PartNo)) && (query.State == null || p.State == query.State))
            .OrderByDescending(p => p.CreateTime).ToPageResult(query));

    public async Task<string> UpdateDailyNoStockProductState(UpdateDailyNoStockProductStateDto dto)
    {
        foreach (var product in Db.Set<DailyNoStockProduct>().Where(p => dto.Ids.Contains(p.ID))) product.State = dto.State;
        Db.SaveChanges();
        return "";
    }

    /// <summary>把筛选出的推广产品写成 /res/export 下的表格，返回其 URL</summary>
    public string ExportTProduct(TProductIDto dto)
    {
        // The file goes in a folder named by the day and gets a random Guid name, so exports made
        // the same day do not overwrite each other. GetMapPath turns the URL into the disk path.
        var url = $"/res/export/{DateTime.Now:yyyyMMdd}/TProduct_{Guid.NewGuid():N}.xlsx";
        MiniExcel.SaveAs(CommonUtils.GetMapPath(url), TProducts(dto.PartNo, dto.OwnSite).ToList());
        return url;
    }

    /// <summary>零件平台的产品行：料号、品牌、库存、价格、页面地址</summary>
    public async Task<List<OProduct>> ExportProduct() =>
        Products.OrderBy(p => p.PartNo).Select(p => new OProduct { PartNo = p.PartNo, Manufacturer = p.ManufacturerName, Stock = p.Stock, Price = p.Price, Url = p.Url }).ToList();

    public async Task<PageResult<RegionProduct>> RegionProductPage(RegionProductQueryDto query) =>
        Db.Set<RegionProduct>().Where(p => (string.IsNullOrEmpty(query.PartNo) || p.PartNo.Contains(query.PartNo)) && (query.RegionID == null || p.RegionID == query.RegionID))
            .OrderByDescending(p => p.CreateTime).ToPageResult(query);

    /// <summary>
    /// Lists only products whose Price is null, ordered by part number.
    /// </summary>
    public async Task<PageResult<DisplayStoreCustomPrice>> ProductNoPricePage(ProductNoPricePageDto query) =>
        Db.Set<Product>().Where(p => p.Price == null && (string.IsNullOrEmpty(query.PartNo) || p.PartNo.Contains(query.PartNo)))
            .OrderBy(p => p.PartNo).Select(p => new DisplayStoreCustomPrice { ProductID = p.ID, PartNo = p.PartNo, Stock = p.Stock }).ToPageResult(query);

    public async Task<string> DeleteRegionProducts(List<int> productIds)
    {
        Replace<RegionProduct>(p => productIds.Contains(p.ProductID), []);
        return "";
    }

    /// <summary>导入上传表格（列 PartNo、RegionID）；返回料号不存在的行号</summary>
    public async Task<string> UploadRegionProducts() => Import<RegionProduct>(row =>
        Db.Set<Product>().FirstOrDefault(p => p.PartNo == row.PartNo) is { } product && Save(new RegionProduct { ProductID = product.ID, PartNo = product.PartNo, RegionID = row.RegionID }) != null, "的料号不存在");
}
