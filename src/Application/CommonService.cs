/*
 * Shared lookups and money calculations: the region list, exchange rates from stored pairs, and
 * payment handling fees from the HandlingCharge config map.
 */
namespace Valrelio.Application;

/// <summary>公共查询与计算</summary>
public class CommonService : BaseService
{
    public ConfigService ConfigService { get; set; }

    public List<Region> GetCountryList(bool onlyEnabled) => Db.Set<Region>().Where(r => !onlyEnabled || r.Enabled).OrderBy(r => r.Sort).ToList();

    /// <summary>按存储的汇率换算 1 单位 fromCurrency 等于多少 toCurrency，反向汇率取倒数；无汇率时为 0</summary>
    public decimal CalcExchangeRate(string fromCurrency, string toCurrency)
    {
        if (fromCurrency == toCurrency) return 1;
        var rates = Db.Set<ExchangeRate>();
        var rate = rates.FirstOrDefault(r => r.FromCurrency == fromCurrency && r.ToCurrency == toCurrency)?.Rate;
        var reverse = rates.FirstOrDefault(r => r.FromCurrency == toCurrency && r.ToCurrency == fromCurrency)?.Rate;
        // A direct rate wins. Otherwise the reverse rate is inverted and rounded to 6 places, so a
        // stored 7.2 for the opposite pair gives 0.138889. With neither rate, or a reverse rate of
        // 0, the result is 0.
        return rate ?? (reverse > 0 ? Math.Round(1 / reverse.Value, 6) : 0);
    }

    /// <summary>
    /// 支付手续费：配置 HandlingCharge 的键值表中，付款方式对应“百分比”或“百分比+固定费”（固定费以美元计，
    /// 非美元币种乘以 rate 换算）
    /// </summary>
    public decimal CalcHandlingcharge(string paymentMethod, decimal pendingAmount, string currency, decimal rate)
    {
        var fee = ConfigService.GetConfigMap("HandlingCharge")?.Map.GetValueOrDefault(paymentMethod ?? "");
        if (string.IsNullOrEmpty(fee)) return 0;
        // Each part is parsed with decimal.Parse, so a malformed entry throws.
        var parts = fee.Split('+').Select(decimal.Parse).ToArray();
        // For fee "3+0.3", amount 100, a non-USD currency and rate 7: 100 × 3 / 100 + 0.3 × 7 =
        // 5.10. A fee without "+" charges only the percentage.
        return Math.Round(pendingAmount * parts[0] / 100 + (parts.Length > 1 ? parts[1] * (currency == "USD" ? 1 : rate) : 0), 2);
    }
}
