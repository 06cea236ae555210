/*
 * Maintains exchange rates for currency pairs, both edited by hand and pushed from the ERP, and
 * logs an ExchangeRateRecord with the acting user whenever a save changes the rate. Pushed rates
 * are matched to stored rows by currency pair and then take the same save path.
 */
namespace Valrelio.Application;

/// <summary>汇率；每次汇率变化写一条更新记录</summary>
public class ExchangeRateService : BaseService
{
    public PageResult<ExchangeRate> GetList(ExchangeRateQuery query) =>
        Db.Set<ExchangeRate>().Where(r => string.IsNullOrEmpty(query.Currency) || r.FromCurrency == query.Currency || r.ToCurrency == query.Currency).OrderByDescending(r => r.CreateTime).ToPageResult(query);

    public ExchangeRate GetExchangeRate(Guid? erid) => Get<ExchangeRate>(erid);

    public string SaveExchangeRate(ExchangeRate exRate)
    {
        // Read before saving so the comparison sees the stored rate; for an ID with no row it is
        // null. Saving 7.10 over 7.10 writes no record, while 7.20 over 7.10 writes one.
        var old = Db.Set<ExchangeRate>().Where(r => r.ID == exRate.ID).Select(r => (decimal?)r.Rate).FirstOrDefault();
        var id = (Guid)Save(exRate);
        if (old != exRate.Rate)
            Save(new ExchangeRateRecord { ExchangeRateID = id, FromCurrency = exRate.FromCurrency, ToCurrency = exRate.ToCurrency, Rate = exRate.Rate, UserName = Authenticator.CurrentUser?.UserName });
        return "";
    }

    /// <summary>保存 ERP 推送的当日汇率：按币种对新增或更新，汇率变化写更新记录</summary>
    public async Task<string> PushExchangeRateToMall(ErpToMallExchangeRate result)
    {
        foreach (var rate in result.Rates)
        {
            // Takes the ID of the stored row for the same pair, or the default when the pair is
            // new, so SaveExchangeRate receives a rate tied to any existing row.
            rate.ID = Db.Set<ExchangeRate>().Where(r => r.FromCurrency == rate.FromCurrency && r.ToCurrency == rate.ToCurrency).Select(r => r.ID).FirstOrDefault();
            SaveExchangeRate(rate);
        }
        return "";
    }

    public string DeleteExchangeRate(Guid? erid) => Delete<ExchangeRate>(erid);

    public PageResult<ExchangeRateRecord> GetRecordPageList(ExchangeRateQuery query) =>
        Db.Set<ExchangeRateRecord>().Where(r => string.IsNullOrEmpty(query.Currency) || r.FromCurrency == query.Currency || r.ToCurrency == query.Currency).OrderByDescending(r => r.CreateTime).ToPageResult(query);
}
