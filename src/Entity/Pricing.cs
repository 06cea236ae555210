/*
 * Defines pricing and promotion records: per-platform price coefficients, URL lists that hide
 * price or stock, named price formulas, promotions, coupons with their user links, and freight
 * pricing with templates. PriceFilter and StockFilter have the same fields and both implement
 * IUrlRecord, so code written against that interface can treat the two lists alike. Freight
 * templates point at a pricing record through its string Code, which is the only string primary
 * key in this file.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>平台价格系数</summary>
public class PriceCoefficient
{
    [Key] public Guid ID { get; set; }
    public string Platform { get; set; }
    /// <summary>
    /// Coefficient is one decimal per Platform string. Nothing in this type prevents two rows for
    /// the same platform.
    /// </summary>
    public decimal Coefficient { get; set; }
    public DateTime CreateTime { get; set; }
}

public class PriceCoefficientDto { public string Platform { get; set; } public decimal Coefficient { get; set; } }
public class PriceCoefficientQeury : PageQuery { public string Platform { get; set; } }

/// <summary>不显示价格的产品链接</summary>
public class PriceFilter : IUrlRecord { [Key] public int ID { get; set; } public string Url { get; set; } public DateTime CreateTime { get; set; } }
public class PriceFilterQuery : PageQuery { public string Url { get; set; } }
/// <summary>不显示库存的产品链接</summary>
public class StockFilter : IUrlRecord { [Key] public int ID { get; set; } public string Url { get; set; } public DateTime CreateTime { get; set; } }
public class StockFilterQuery : PageQuery { public string Url { get; set; } }

public class PriceFormula
{
    [Key] public Guid ID { get; set; }
    public string FormulaName { get; set; }
    /// <summary>
    /// The formula is stored as free text, and this type neither parses nor checks it.
    /// </summary>
    public string Formula { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

public class PriceFormulaQuery : PageQuery { public string FormulaName { get; set; } }

public class Promotion
{
    [Key] public int ID { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public DateTime StartTime { get; set; }
    /// <summary>
    /// StartTime and EndTime are not checked against each other here.
    /// </summary>
    public DateTime EndTime { get; set; }
    public DateTime CreateTime { get; set; }
}

public class PromotionQuery : PageQuery { public string Title { get; set; } }

/// <summary>优惠券：商品金额（按 Currency 计）达到 Threshold 时减 Discount；ForUsers 为真时只有派发到的用户能用</summary>
public class Coupon
{
    [Key] public Guid ID { get; set; }
    public string CouponCode { get; set; }
    public decimal Discount { get; set; }
    /// <summary>
    /// With Threshold 100 and Discount 10, goods worth 120 in the coupon's Currency qualify for 10
    /// off, while goods worth 99 do not.
    /// </summary>
    public decimal Threshold { get; set; }
    public string Currency { get; set; }
    public DateTime StartTime { get; set; }
    public DateTime EndTime { get; set; }
    public bool Enabled { get; set; }
    /// <summary>
    /// For a coupon with this flag set, each CouponLink row pairs the coupon's ID with one user's
    /// Guid.
    /// </summary>
    public bool ForUsers { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Links is null until assigned.
/// </summary>
public class CouponEx : Coupon { public List<CouponLink> Links { get; set; } }
public class CouponQuery : PageQuery { public string CouponCode { get; set; } }
public class CouponLink { [Key] public int ID { get; set; } public Guid CouponID { get; set; } public Guid UserID { get; set; } public DateTime CreateTime { get; set; } }
/// <summary>
/// Exposes the code, discount and currency of a coupon, but not its Threshold or validity dates.
/// </summary>
public class CouponOutputDto { public Guid CouponID { get; set; } public string CouponCode { get; set; } public decimal Discount { get; set; } public string Currency { get; set; } }

/// <summary>运费定价：首重与续重价格，按 Code 管理</summary>
public class FreightPricing
{
    /// <summary>
    /// Code is the primary key, so each pricing needs its own unique code. It is the value that
    /// FreightTemplate.PricingCode stores.
    /// </summary>
    [Key] public string Code { get; set; }
    public string Name { get; set; }
    public decimal FirstWeight { get; set; }
    public decimal FirstPrice { get; set; }
    public decimal AddWeight { get; set; }
    public decimal AddPrice { get; set; }
    public DateTime CreateTime { get; set; }
}

public class FreightPricingEx : FreightPricing { public List<FreightTemplate> Templates { get; set; } }
public class FreightPricingQuery : PageQuery { public string Code { get; set; } }

/// <summary>运费模板：使用的运费定价和重量档位</summary>
public class FreightTemplate
{
    [Key] public int ID { get; set; }
    public string TemplateName { get; set; }
    public string PricingCode { get; set; }
    /// <summary>
    /// Gear is nullable, so a template can leave its weight tier unset.
    /// </summary>
    public decimal? Gear { get; set; }
    public DateTime CreateTime { get; set; }
}

public class FreightTemplateQuery : PageQuery { public string TemplateName { get; set; } }
/// <summary>
/// TemplateID is nullable and RegionIds starts empty. A request can therefore carry regions with no
/// template, or a template with no regions.
/// </summary>
public class FreightTemplateInputDto { public int? TemplateID { get; set; } public List<int> RegionIds { get; set; } = new(); }
