/*
 * Describes the catalog side: a category tree with per-category popular products, links, FAQs,
 * articles and text content, site-side customisations of ERP-owned categories, manufacturers and
 * products, and one custom price per product. Several tables use the foreign ID itself as [Key],
 * which limits them to one row per category, manufacturer or product. Most of the small DTOs
 * mirror an entity or carry one field together with its CategoryID.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>产品的定制价格，每个产品一条</summary>
public class CustomPrice
{
    [Key] public int ProductID { get; set; }
    public decimal Price { get; set; }
    /// <summary>
    /// Currency is a free string on each row, so prices for different products may be in different
    /// currencies.
    /// </summary>
    public string Currency { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Adds the product's PartNo to the price row for output.
/// </summary>
public class CustomPriceOutputDto : CustomPrice { public string PartNo { get; set; } }

public class CustomPriceQuery : PageQuery { public int? ProductID { get; set; } }
public class CustomPriceInputDto { public int ProductID { get; set; } public decimal Price { get; set; } public string Currency { get; set; } }

/// <summary>产品分类，ParentID 为空的是一级分类</summary>
public class Category
{
    [Key] public int ID { get; set; }
    /// <summary>
    /// Null marks a top-level category; otherwise it holds the parent's int ID.
    /// </summary>
    public int? ParentID { get; set; }
    public string CategoryName { get; set; }
    public int Sort { get; set; }
}

public class CategoryOutputDto : Category { }
public class PCategoryOutputDto : Category { public int ChildCount { get; set; } }

/// <summary>分类下的热门产品</summary>
public class PopularProduct
{
    [Key] public int ID { get; set; }
    public int CategoryID { get; set; }
    public int ProductID { get; set; }
    /// <summary>
    /// PartNo is stored next to ProductID on the row, so it can be read without a product lookup.
    /// </summary>
    public string PartNo { get; set; }
    public int Sort { get; set; }
    public DateTime CreateTime { get; set; }
}

public class PopularProductViewModel : PopularProduct { }
/// <summary>
/// Inherits every column of PopularProduct, including the [Key] ID, and declares none of its own.
/// </summary>
public class AddOrUpdatePopularProductDto : PopularProduct { }
public class QueryPopularProductDto : PageQuery { public int? CategoryID { get; set; } }

/// <summary>分类的相关链接</summary>
public class CategoryRelated
{
    [Key] public int ID { get; set; }
    public int CategoryID { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }
    public int Sort { get; set; }
}

public class AddOrUpdateCategoryRelatedDto : CategoryRelated { }
/// <summary>
/// Groups the links of one category; CategoryID is nullable here, though every CategoryRelated row
/// carries one.
/// </summary>
public class CategoryRelatedViewModel { public int? CategoryID { get; set; } public List<CategoryRelated> Items { get; set; } }

public class CategoryFAQ
{
    [Key] public int ID { get; set; }
    public int CategoryID { get; set; }
    public string Question { get; set; }
    public string Answer { get; set; }
    public int Sort { get; set; }
}

public class AddOrUpdateCategoryFAQDto : CategoryFAQ { }
public class FAQViewModel { public int? CategoryID { get; set; } public List<CategoryFAQ> Items { get; set; } }

/// <summary>一级分类的定义、概览和视频链接，每个分类一条</summary>
public class CategoryContent
{
    /// <summary>
    /// Definition, OverView and VideoUrl share this row, yet each is saved through its own DTO
    /// pair, which carries CategoryID and that one field.
    /// </summary>
    [Key] public int CategoryID { get; set; }
    public string Definition { get; set; }
    public string OverView { get; set; }
    public string VideoUrl { get; set; }
}

public class AddOrUpdateCategoryDefineDto { public int CategoryID { get; set; } public string Definition { get; set; } }
public class CategoryDefineViewModel : AddOrUpdateCategoryDefineDto { }
public class SaveCategoryOverViewViewModel { public int CategoryID { get; set; } public string OverView { get; set; } }
public class MainCategoryOverViewDto : SaveCategoryOverViewViewModel { }
public class SaveCategoryVideoUrlViewModel { public int CategoryID { get; set; } public string VideoUrl { get; set; } }
public class MainCategoryVideoDto : SaveCategoryVideoUrlViewModel { }

/// <summary>
/// Join between an int category ID and a Guid article ID.
/// </summary>
public class CategoryArticle { [Key] public int ID { get; set; } public int CategoryID { get; set; } public Guid ArticleID { get; set; } }
/// <summary>
/// ArticleIds starts empty and lists the articles for the one CategoryID.
/// </summary>
public class CategoryArticleDto { public int CategoryID { get; set; } public List<Guid> ArticleIds { get; set; } = new(); }

/// <summary>个性化分类：行由 ERP 所有，CustomName、Image、Sort 是本站的个性化数据</summary>
public class CustomCategory
{
    [Key] public int CategoryID { get; set; }
    public string CategoryName { get; set; }
    /// <summary>
    /// CategoryName comes with the ERP row; CustomName sits beside it as the site's own name.
    /// </summary>
    public string CustomName { get; set; }
    public string Image { get; set; }
    /// <summary>
    /// Sort is nullable here, unlike the int Sort on Category.
    /// </summary>
    public int? Sort { get; set; }
}

public class CustomCategoryInputDto { public int CategoryID { get; set; } public string CategoryName { get; set; } public string CustomName { get; set; } public string Image { get; set; } public int? Sort { get; set; } }
/// <summary>
/// Wraps a list of items so that several categories travel in one request; the list starts empty.
/// </summary>
public class CustomCategoryListInputDto { public List<CustomCategoryInputDto> Items { get; set; } = new(); }
public class CustomCategoryQuery : PageQuery { public string CategoryName { get; set; } }

/// <summary>个性化品牌：行由 ERP 所有，CustomName、Logo、Sort 是本站的个性化数据</summary>
public class CustomManufacturer
{
    [Key] public int ManufacturerID { get; set; }
    public string ManufacturerName { get; set; }
    public string CustomName { get; set; }
    public string Logo { get; set; }
    public int? Sort { get; set; }
}

public class CustomManufacturerInputDto { public int ManufacturerID { get; set; } public string ManufacturerName { get; set; } public string CustomName { get; set; } public string Logo { get; set; } public int? Sort { get; set; } }
/// <summary>
/// Same list wrapper for manufacturers, also starting empty.
/// </summary>
public class CustomManufacturerListInputDto { public List<CustomManufacturerInputDto> Items { get; set; } = new(); }
public class CustomManufacturerQuery : PageQuery { public string ManufacturerName { get; set; } }

/// <summary>个性化产品：Classification 为产品的个性化分类</summary>
public class CustomProduct
{
    [Key] public int ProductID { get; set; }
    public string SKU { get; set; }
    /// <summary>
    /// Classification is a free string, not a CategoryID.
    /// </summary>
    public string Classification { get; set; }
    public int? Sort { get; set; }
}

/// <summary>
/// CustomPrice here is a nullable decimal on the product row, separate from the CustomPrice entity
/// keyed by the same ProductID.
/// </summary>
public class CustomProductEx : CustomProduct { public decimal? CustomPrice { get; set; } }
public class CustomProductInputDto { public int ProductID { get; set; } public string SKU { get; set; } public string Classification { get; set; } public int? Sort { get; set; } }
public class CustomProductListInputDto { public List<CustomProductInputDto> Items { get; set; } = new(); }
/// <summary>
/// Filters by ProductID or SKU, both optional.
/// </summary>
public class CustomProductQuery : PageQuery { public int? ProductID { get; set; } public string SKU { get; set; } }
