/*
 * Reads, pages, saves and deletes platform price coefficients, with one record per Guid id.
 */
namespace Valrelio.Application;

/// <summary>平台价格系数</summary>
public class PriceCoefficientService : BaseService
{
    public PageResult<PriceCoefficient> GetPageList(PriceCoefficientQeury query) =>
        Db.Set<PriceCoefficient>().Where(c => string.IsNullOrEmpty(query.Platform) || c.Platform.Contains(query.Platform)).OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public PriceCoefficient GetPriceCoefficient(Guid? id) => Get<PriceCoefficient>(id);
    /// <summary>
    /// Maps the DTO onto the record found by id, or onto a new one when none is found, and returns
    /// the saved id as a Guid.
    /// </summary>
    public Guid? SavePriceCoefficient(Guid? id, PriceCoefficientDto model) => (Guid)Save(Map(model, Get<PriceCoefficient>(id) ?? new PriceCoefficient()));
    public string DeletePriceCoefficient(Guid? id) => Delete<PriceCoefficient>(id);
}
