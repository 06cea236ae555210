/*
 * Manages coupons and the CouponLink rows that issue them to users, and decides at checkout
 * whether a code grants its discount. CheckAndGetCoupon calls CommonService to convert the goods
 * amount only when no rate is supplied.
 */
namespace Valrelio.Application;

/// <summary>优惠券、派发与校验</summary>
public class CouponService : BaseService
{
    public CommonService CommonService { get; set; }

    public Guid? SaveCoupon(Coupon model) => (Guid)Save(model);

    public string DeleteCoupon(Guid? id)
    {
        // Links are removed before the coupon, so no CouponLink is left pointing at a deleted
        // CouponID.
        Replace<CouponLink>(l => l.CouponID == id, []);
        return Delete<Coupon>(id);
    }

    public PageResult<Coupon> CouponList(CouponQuery query) =>
        Db.Set<Coupon>().Where(c => string.IsNullOrEmpty(query.CouponCode) || c.CouponCode.Contains(query.CouponCode)).OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public async Task<CouponEx> GetCouponDetail(Guid? couponID) =>
        Get<Coupon>(couponID) is { } coupon ? Map(coupon, new CouponEx { Links = Db.Set<CouponLink>().Where(l => l.CouponID == coupon.ID).OrderByDescending(l => l.CreateTime).ToList() }) : null;

    public string SaveCouponLink(CouponLink dto) => Saved(dto);

    public string DeleteCouponLink(int? id) => Delete<CouponLink>(id);

    /// <summary>
    /// 券码存在且启用、time 在有效期内、商品金额（按 rate 换算为券的币种；未给 rate 时按汇率表换算）达到门槛、
    /// 且用户可用（券只发给指定用户时须已派发给该用户）时返回优惠，否则返回 null
    /// </summary>
    public CouponOutputDto CheckAndGetCoupon(string couponCode, decimal? goodsAmount, DateTime time, Guid? userId, string currency, decimal? rate)
    {
        var coupon = Db.Set<Coupon>().FirstOrDefault(c => c.CouponCode == couponCode && c.Enabled);
        if (coupon == null || time < coupon.StartTime || time > coupon.EndTime) return null;
        // Same currency multiplies by 1; otherwise the given rate is used, and CommonService is
        // asked only when rate is null. Example: 100 in USD against a EUR coupon with rate 0.9
        // gives 90, which passes a threshold of 80. A null goodsAmount counts as 0.
        var amount = (goodsAmount ?? 0) * (currency == coupon.Currency ? 1 : rate ?? CommonService.CalcExchangeRate(currency, coupon.Currency));
        if (amount < coupon.Threshold) return null;
        // Only coupons with ForUsers set need a CouponLink for this user; others are open to
        // anyone who passed the earlier checks.
        if (coupon.ForUsers && !Db.Set<CouponLink>().Any(l => l.CouponID == coupon.ID && l.UserID == userId)) return null;
        return new CouponOutputDto { CouponID = coupon.ID, CouponCode = coupon.CouponCode, Discount = coupon.Discount, Currency = coupon.Currency };
    }
}
