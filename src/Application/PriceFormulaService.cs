/*
 * Pages pricing formulas by a name substring, newest first, and reads, saves or deletes one
 * formula by its Guid id.
 */
namespace Valrelio.Application;

/// <summary>定价公式</summary>
public class PriceFormulaService : BaseService
{
    public PageResult<PriceFormula> GetList(PriceFormulaQuery query) =>
        Db.Set<PriceFormula>().Where(f => string.IsNullOrEmpty(query.FormulaName) || f.FormulaName.Contains(query.FormulaName)).OrderByDescending(f => f.CreateTime).ToPageResult(query);

    public PriceFormula GetPriceFormula(Guid? formulaID) => Get<PriceFormula>(formulaID);

    /// <summary>
    /// Saves the entity as passed in, with no mapping from a DTO.
    /// </summary>
    public string SavePriceFormula(PriceFormula priceFormula) => Saved(priceFormula);

    public string DeletePriceFormula(Guid? formulaID) => Delete<PriceFormula>(formulaID);
}
