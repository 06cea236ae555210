/*
 * Integration tests for price coefficients, price formulas, promotions, price and stock link
 * filters, coupons and freight pricing, all run through the shared `api` fixture. Each test makes
 * its own records and deletes them at the end. Names and codes carry prefixes so the list filters
 * match only this test's rows.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class PricingTests(ApiFixture api)
{
    [Fact]
    public async Task Coefficients_formulas_and_promotions_are_managed()
    {
        // Posting again with the ID in the route updates the same record instead of adding a new
        // one, so one row with coefficient 1.2 remains.
        var id = await api.Post<Guid>("api/PriceCoefficient/SavePriceCoefficient", new { Platform = "coef-octo", Coefficient = 1.1m });
        await api.Post<Guid>($"api/PriceCoefficient/SavePriceCoefficient/{id}", new { Platform = "coef-octo", Coefficient = 1.2m });
        Assert.Single((await api.Get<PageResult<PriceCoefficient>>("api/PriceCoefficient/GetPageList?Platform=coef-octo")).ResultList);
        Assert.Equal(1.2m, (await api.Get<PriceCoefficient>($"api/PriceCoefficient/GetPriceCoefficient?id={id}")).Coefficient);
        Assert.Equal("", await api.Delete($"api/PriceCoefficient/DeletePriceCoefficient/{id}"));

        // The formula is stored and returned as plain text.
        Assert.Equal("", await api.Post<string>("api/PriceFormula/SavePriceFormula", new { FormulaName = "formula-A", Formula = "cost*1.3" }));
        var formula = Assert.Single((await api.Get<PageResult<PriceFormula>>("api/PriceFormula/GetList?FormulaName=formula-A")).ResultList);
        Assert.Equal("cost*1.3", (await api.Get<PriceFormula>($"api/PriceFormula/GetPriceFormula?formulaID={formula.ID}")).Formula);
        Assert.Equal("", await api.Delete($"api/PriceFormula/DeletePriceFormula/{formula.ID}"));

        // The title prefix "promo-" is what the list filter below matches on.
        Assert.Equal("", await api.Post<string>("api/Promotion/SavePromotion", new { Title = "promo-双11", StartTime = DateTime.Today, EndTime = DateTime.Today.AddDays(1) }));
        var promotion = Assert.Single((await api.Get<PageResult<Promotion>>("api/Promotion/GetPromotionList?Title=promo-")).ResultList);
        Assert.Equal("promo-双11", (await api.Get<Promotion>($"api/Promotion/GetDetail?pId={promotion.ID}")).Title);
        Assert.Equal("", await api.Delete($"api/Promotion/DelPromotion/{promotion.ID}"));
    }

    /// <summary>
    /// Runs once against the price-filter endpoints and once against the stock-filter endpoints.
    /// The routes are built from `kind`, and both list results are read as `PriceFilter`.
    /// </summary>
    [Theory]
    [InlineData("PriceFilter")]
    [InlineData("StockFilter")]
    public async Task Filtered_links_are_added_once_uploaded_and_removed(string kind)
    {
        var link = $"/p/{kind}-1";
        Assert.Equal("", await api.Post<string>($"api/{kind}/Add{kind}?linkUrl={link}", null));
        // Adding the same link a second time is refused.
        Assert.Equal("该链接已存在", await api.Post<string>($"api/{kind}/Add{kind}?linkUrl={link}", null));
        // The CSV repeats the link added above plus one new link. Only two rows are expected after
        // it, so the repeated link is not stored twice.
        Assert.Equal("", await api.UploadCsv<string>($"api/{kind}/BatchUpload{kind}", $"Url\n/p/{kind}-2\n{link}\n"));
        var list = (await api.Get<PageResult<PriceFilter>>($"api/{kind}/Get{kind}PageList?Url=/p/{kind}-")).ResultList;
        Assert.Equal(2, list.Count);
        // The body is the list of IDs to delete. After that, the prefix filter must find nothing.
        Assert.Equal("", await api.Post<string>($"api/{kind}/Del{kind}", list.Select(f => (int?)f.ID)));
        Assert.Empty((await api.Get<PageResult<PriceFilter>>($"api/{kind}/Get{kind}PageList?Url=/p/{kind}-")).ResultList);
    }

    [Fact]
    public async Task Coupons_are_given_to_users_and_checked()
    {
        var user = Guid.NewGuid();
        // A 10-off coupon needs goods of at least 100 USD, is valid through 2026, and with
        // `ForUsers` applies only to users linked to it.
        var id = await api.Post<Guid>("api/Coupon/SaveCoupon", new { CouponCode = "SAVE10", Discount = 10m, Threshold = 100m, Currency = "USD", StartTime = new DateTime(2026, 1, 1), EndTime = new DateTime(2026, 12, 31), Enabled = true, ForUsers = true });
        Assert.Single((await api.Get<PageResult<Coupon>>("api/Coupon/CouponList?CouponCode=SAVE10")).ResultList);
        Assert.Equal("", await api.Post<string>("api/Coupon/SaveCouponLink", new { CouponID = id, UserID = user }));
        var link = Assert.Single((await api.Get<CouponEx>($"api/Coupon/GetCouponDetail?CouponID={id}")).Links);

        // Builds the check URL. Each default is a case that passes, so each call below changes one
        // argument to test one rule.
        string Check(string code = "SAVE10", decimal amount = 100, string time = "2026-06-01", Guid? who = null, string currency = "USD", string rate = "") =>
            $"api/Coupon/CheckAndGetCoupon?couponCode={code}&goodsAmount={amount}&time={time}&userId={who ?? user}&currency={currency}&rate={rate}";
        Assert.Equal(10m, (await api.Get<CouponOutputDto>(Check())).Discount);
        // 800 CNY at rate 0.14 is 112 USD, which meets the 100 threshold. 700 × 0.14 = 98 below
        // does not.
        Assert.Equal(10m, (await api.Get<CouponOutputDto>(Check(amount: 800, currency: "CNY", rate: "0.14"))).Discount);
        Assert.Null(await api.Get<CouponOutputDto>(Check(amount: 700, currency: "CNY", rate: "0.14")));
        Assert.Null(await api.Get<CouponOutputDto>(Check(code: "NOPE")));
        // 99 is below the threshold of 100, so no coupon comes back.
        Assert.Null(await api.Get<CouponOutputDto>(Check(amount: 99)));
        Assert.Null(await api.Get<CouponOutputDto>(Check(time: "2027-01-01")));
        // A user who is not linked is refused while `ForUsers` is set.
        Assert.Null(await api.Get<CouponOutputDto>(Check(who: Guid.NewGuid())));

        // Once the link is gone, even the default user is refused.
        Assert.Equal("", await api.Delete($"api/Coupon/DeleteCouponLink/{link.ID}"));
        Assert.Null(await api.Get<CouponOutputDto>(Check()));
        var coupon = await api.Get<CouponEx>($"api/Coupon/GetCouponDetail?CouponID={id}");
        coupon.ForUsers = false;
        coupon.Enabled = false;
        await api.Post<Guid>("api/Coupon/SaveCoupon", coupon);
        // The coupon is saved with `ForUsers` off and `Enabled` off. The check still returns null,
        // so a disabled coupon is refused for everyone.
        Assert.Null(await api.Get<CouponOutputDto>(Check()));
        Assert.Equal("", await api.Delete($"api/Coupon/DeleteCoupon/{id}"));
    }

    [Fact]
    public async Task Freight_pricing_templates_gears_and_countries()
    {
        // Row numbers count the header as row 1, so the empty code on the second data line is
        // reported as row 3.
        Assert.Equal("第 3 行缺少编码", await api.UploadCsv<string>("api/FreightTemplate/BatchImportFreightPricing", "Code,Name,FirstWeight,FirstPrice,AddWeight,AddPrice\nFP-DHL,DHL,0.5,20,0.5,5\n,空,0,0,0,0\n"));
        // The pricing is saved directly with first price 22, and the detail read below must return
        // that value.
        Assert.Equal("", await api.Post<string>("api/FreightTemplate/SaveFreightPricing", new { Code = "FP-DHL", Name = "DHL 快递", FirstWeight = 0.5m, FirstPrice = 22m }));
        Assert.Equal(22m, (await api.Get<FreightPricing>("api/FreightTemplate/GetFreightPricingDetail?code=FP-DHL")).FirstPrice);
        // Gear 2 is saved twice, yet three templates are expected below, so a repeated gear is
        // stored again and not merged.
        foreach (var gear in new[] { 2m, 0.5m, 2m })
            Assert.Equal("", await api.Post<string>("api/FreightTemplate/SaveFreightTemplate", new { TemplateName = "FT-DHL", PricingCode = "FP-DHL", Gear = gear }));
        Assert.Equal(3, Assert.Single((await api.Get<PageResult<FreightPricingEx>>("api/FreightTemplate/GetFreightPricingList?Code=FP-DHL")).ResultList).Templates.Count);
        var gears = await api.Get<List<decimal?>>("api/FreightTemplate/GetFreightTemplateGears");
        // The gear list comes back with no duplicates and in ascending order, even though 2 was
        // saved twice.
        Assert.Equal(gears.Distinct().Order(), gears);
        Assert.Contains(0.5m, gears);

        var template = (await api.Get<PageResult<FreightTemplate>>("api/FreightTemplate/GetFreightTemplateList?TemplateName=FT-DHL")).ResultList[0];
        Assert.Equal("FP-DHL", (await api.Get<FreightTemplate>($"api/FreightTemplate/GetFreightTemplateDetail?id={template.ID}")).PricingCode);
        var region = await api.Post<int?>("api/Region/SaveRegion", new { Code = "JP", Name = "日本" });
        // Linking the region sets its `FreightTemplateID` to this template.
        Assert.Equal("", await api.Post<string>("api/FreightTemplate/UpdateCountryAssociatedFreightTemplate", new { TemplateID = template.ID, RegionIds = new[] { region } }));
        Assert.Equal(template.ID, (await api.Get<Region>($"api/Region/GetRegion?id={region}")).FreightTemplateID);
        Assert.Equal("", await api.Delete($"api/FreightTemplate/DelFreightTemplate/{template.ID}"));
        Assert.Equal("", await api.Delete("api/FreightTemplate/DelFreightPricing/FP-DHL"));
    }
}
