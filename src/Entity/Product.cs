/*
 * Defines the product catalogue and the records built around it: platform prices, promoted
 * products and brands, daily out-of-stock entries, region limits, descriptions with keyword
 * replacements and update markers, brands, new arrivals, and recommendation modules with their
 * products. Related records point at a product through an int ProductID. Several of them also keep
 * their own copy of its PartNo, which this type does not update when the product changes. Promoted
 * products and brands store ManufacturerName as text rather than as an ID.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>产品：目录的中心实体，其它模块以 ProductID 关联</summary>
public class Product
{
    /// <summary>
    /// Product is keyed by an int, unlike the Guid keys of orders, and every ProductID in this file
    /// is an int to match.
    /// </summary>
    [Key] public int ID { get; set; }
    public string PartNo { get; set; }
    public int? ManufacturerID { get; set; }
    public int? CategoryID { get; set; }
    /// <summary>
    /// Stock and Price are nullable, so a product can have no known stock or price, which is not
    /// the same as zero.
    /// </summary>
    public int? Stock { get; set; }
    public decimal? Price { get; set; }
    public string Url { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Adds the brand name for output next to the int ManufacturerID.
/// </summary>
public class ProductEx : Product { public string ManufacturerName { get; set; } }

public class ProductQuery : PageQuery
{
    public string PartNo { get; set; }
    public int? ManufacturerID { get; set; }
    public int? CategoryID { get; set; }
    /// <summary>
    /// InStock is a nullable bool, so it has three states: true, false and unset.
    /// </summary>
    public bool? InStock { get; set; }
}

/// <summary>平台价格</summary>
public class ProductPrice
{
    [Key] public int ID { get; set; }
    public int ProductID { get; set; }
    public string PartNo { get; set; }
    public string Platform { get; set; }
    /// <summary>
    /// Each platform row pairs its Price with its own Currency.
    /// </summary>
    public decimal Price { get; set; }
    public string Currency { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ProductPriceQuery : PageQuery { public string PartNo { get; set; } }

/// <summary>推广产品，OwnSite 为推广它的站点</summary>
public class TProduct
{
    [Key] public int ID { get; set; }
    public string PartNo { get; set; }
    public string ManufacturerName { get; set; }
    /// <summary>
    /// OwnSite is a string. TProductUpdateIDto carries one new value for it together with a list of
    /// int row IDs.
    /// </summary>
    public string OwnSite { get; set; }
    public DateTime CreateTime { get; set; }
}

public class TProductQuery : PageQuery { public string PartNo { get; set; } public string OwnSite { get; set; } }
public class TProductIDto { public string PartNo { get; set; } public string OwnSite { get; set; } }
/// <summary>把 Ids 的推广产品改到站点 OwnSite</summary>
public class TProductUpdateIDto { public string OwnSite { get; set; } public List<int> Ids { get; set; } = new(); }

/// <summary>给零件平台的产品行（库存与价格）</summary>
public class OProduct
{
    /// <summary>
    /// Has no key and names the Manufacturer as text, not by ID.
    /// </summary>
    public string PartNo { get; set; }
    public string Manufacturer { get; set; }
    public int? Stock { get; set; }
    public decimal? Price { get; set; }
    public string Url { get; set; }
}

/// <summary>每日无货产品；State 0 待处理，1 已处理</summary>
public class DailyNoStockProduct
{
    [Key] public Guid ID { get; set; }
    public int ProductID { get; set; }
    public string PartNo { get; set; }
    /// <summary>
    /// State is a plain int. UpdateDailyNoStockProductStateDto carries one State value for a list
    /// of these rows, identified by Guid ID.
    /// </summary>
    public int State { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Adds nothing to the stored record and only names the shape of a list item.
/// </summary>
public class DailyNoStockProductPageListItemDto : DailyNoStockProduct { }
public class DailyNoStockProductPageQueryDto : PageQuery { public string PartNo { get; set; } public int? State { get; set; } }
public class UpdateDailyNoStockProductStateDto { public List<Guid> Ids { get; set; } = new(); public int State { get; set; } }

/// <summary>按国家（Region）限定的产品</summary>
public class RegionProduct
{
    [Key] public Guid ID { get; set; }
    public int ProductID { get; set; }
    public string PartNo { get; set; }
    /// <summary>
    /// RegionID is an int, like the RegionIds in FreightTemplateInputDto.
    /// </summary>
    public int RegionID { get; set; }
    public DateTime CreateTime { get; set; }
}

public class RegionProductQueryDto : PageQuery { public string PartNo { get; set; } public int? RegionID { get; set; } }

public class DisplayStoreCustomPrice { public int ProductID { get; set; } public string PartNo { get; set; } public int? Stock { get; set; } }
public class ProductNoPricePageDto : PageQuery { public string PartNo { get; set; } }

public class ProductDescription
{
    [Key] public int ID { get; set; }
    public int ProductID { get; set; }
    /// <summary>
    /// ProductID is not part of the key, so nothing in this type prevents several descriptions for
    /// one product.
    /// </summary>
    public string Description { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ProductDescriptionQuery : PageQuery { public int? ProductID { get; set; } }

/// <summary>产品描述关键字：更新描述时把 Keyword 替换为 Replacement</summary>
public class ProductDescriptionKeyword
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// For example, Keyword "old" with Replacement "new" turns "old part" into "new part" under the
    /// rule above.
    /// </summary>
    public string Keyword { get; set; }
    public string Replacement { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ProductDescriptionKeywordPageListItemDto : ProductDescriptionKeyword { }
public class ProductDescriptionKeywordQueryViewModel : PageQuery { public string Keyword { get; set; } }
public class AddProductDescriptionKeywordViewModel { public string Keyword { get; set; } public string Replacement { get; set; } }

public class ProductDescriptionNeedUpdate
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// Holds only a ProductID and a timestamp. Nothing in this type prevents duplicate rows for one
    /// product.
    /// </summary>
    public int ProductID { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ProductDescriptionNeedUpdateDto : ProductDescriptionNeedUpdate { }
public class ProductDescriptionNeedUpdateQueryParam : PageQuery { public int? ProductID { get; set; } }

/// <summary>品牌；ShowInStock、StockRemark 为品牌库存信息</summary>
public class Manufacturer
{
    [Key] public int ID { get; set; }
    public string Name { get; set; }
    public string Logo { get; set; }
    /// <summary>
    /// Besides ID, ShowInStock and StockRemark are the only fields that
    /// UpdateManufacturerInStockDto carries.
    /// </summary>
    public bool ShowInStock { get; set; }
    public string StockRemark { get; set; }
}

public class ManufacturerDto : Manufacturer { }
public class ManufacturerQuery : PageQuery { public string Name { get; set; } }
/// <summary>
/// ProductCount and StockQty are added to the brand for output and are not stored in Manufacturer.
/// </summary>
public class ManufacturerOutputDto : Manufacturer { public int ProductCount { get; set; } public int StockQty { get; set; } }
public class UpdateManufacturerInStockDto { public int ID { get; set; } public bool ShowInStock { get; set; } public string StockRemark { get; set; } }

/// <summary>推广品牌</summary>
public class TManufacturer
{
    [Key] public int ID { get; set; }
    public string ManufacturerName { get; set; }
    /// <summary>
    /// Sort is an int that the caller supplies through TManufacturerInputDto.
    /// </summary>
    public int Sort { get; set; }
    public DateTime CreateTime { get; set; }
}

public class TManufacturerQuery : PageQuery { public string ManufacturerName { get; set; } }
public class TManufacturerInputDto { public string ManufacturerName { get; set; } public int Sort { get; set; } }

public class NewArrival
{
    [Key] public Guid ID { get; set; }
    public int ProductID { get; set; }
    public string PartNo { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

public class NewArrivalQuery : PageQuery { public string PartNo { get; set; } }
public class NewArrivalInputDto { public int ProductID { get; set; } public string PartNo { get; set; } public string Remark { get; set; } }

/// <summary>推荐专栏</summary>
public class Module
{
    [Key] public int ID { get; set; }
    public string ModuleName { get; set; }
    public string Banner { get; set; }
    public int Sort { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Products is null until assigned. It holds the extended rows, which also carry a PartNo.
/// </summary>
public class ModuleEx : Module { public List<ModuleProductEx> Products { get; set; } }
public class ModuleQuery : PageQuery { public string ModuleName { get; set; } }
public class ModuleInputDto { public string ModuleName { get; set; } public string Banner { get; set; } public int Sort { get; set; } }
/// <summary>
/// Links a module to a product by int IDs. ModuleProductInputDto carries one ModuleID with a list
/// of ProductIds.
/// </summary>
public class ModuleProduct { [Key] public int ID { get; set; } public int ModuleID { get; set; } public int ProductID { get; set; } }
public class ModuleProductEx : ModuleProduct { public string PartNo { get; set; } }
public class ModuleProductQuery : PageQuery { public int ModuleID { get; set; } }
public class ModuleProductInputDto { public int ModuleID { get; set; } public List<int> ProductIds { get; set; } = new(); }
