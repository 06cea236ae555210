/*
 * Manages freight pricings keyed by Code, the freight templates that point to them by PricingCode,
 * and which template each country region uses. The import rejects a row with a blank Code before
 * Save runs. Weight gears are de-duplicated in the database and sorted in memory, so 1.5, 0.5, 1.5
 * yields 0.5, 1.5.
 */
namespace Valrelio.Application;

/// <summary>运费定价与运费模板</summary>
public class FreightTemplateService : BaseService
{
    public PageResult<FreightPricingEx> GetFreightPricingList(FreightPricingQuery query)
    {
        var page = MapPage<FreightPricing, FreightPricingEx>(Db.Set<FreightPricing>().Where(p => string.IsNullOrEmpty(query.Code) || p.Code.Contains(query.Code)).OrderBy(p => p.Code).ToPageResult(query));
        // Templates are attached after MapPage with one query per pricing, so TotalCount counts
        // pricings only.
        page.ResultList.ForEach(p => p.Templates = Db.Set<FreightTemplate>().Where(t => t.PricingCode == p.Code).ToList());
        return page;
    }

    public FreightPricing GetFreightPricingDetail(string code) => Get<FreightPricing>(code);

    public string SaveFreightPricing(FreightPricing model) => Saved(model);

    /// <summary>导入上传表格（列 Code、Name、FirstWeight、FirstPrice、AddWeight、AddPrice），按 Code 新增或更新</summary>
    public string BatchImportFreightPricing() => Import<FreightPricing>(row => !string.IsNullOrWhiteSpace(row.Code) && Save(row) != null, "缺少编码");

    public string DelFreightPricing(string code) => Delete<FreightPricing>(code);

    /// <summary>模板用到的重量档位，去重升序</summary>
    public List<decimal?> GetFreightTemplateGears() => Db.Set<FreightTemplate>().Where(t => t.Gear != null).Select(t => t.Gear).Distinct().AsEnumerable().Order().ToList();

    public PageResult<FreightTemplate> GetFreightTemplateList(FreightTemplateQuery query) =>
        Db.Set<FreightTemplate>().Where(t => string.IsNullOrEmpty(query.TemplateName) || t.TemplateName.Contains(query.TemplateName)).OrderByDescending(t => t.CreateTime).ToPageResult(query);

    public FreightTemplate GetFreightTemplateDetail(int id) => Get<FreightTemplate>(id);

    public string SaveFreightTemplate(FreightTemplate model) => Saved(model);

    public string DelFreightTemplate(int? id) => Delete<FreightTemplate>(id);

    /// <summary>设置这些国家使用的运费模板</summary>
    public string UpdateCountryAssociatedFreightTemplate(FreightTemplateInputDto dto)
    {
        // Regions outside RegionIds keep their template, and IDs with no region are ignored; all
        // changes are written by the single SaveChanges call.
        foreach (var region in Db.Set<Region>().Where(r => dto.RegionIds.Contains(r.ID))) region.FreightTemplateID = dto.TemplateID;
        Db.SaveChanges();
        return "";
    }
}
