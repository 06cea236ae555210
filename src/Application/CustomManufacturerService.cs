/*
 * Keeps per-brand display overrides (custom name, logo and order) locally and pushes new ones to
 * the ERP through ErpService. Adding upserts each item and then posts the whole list; updating and
 * clearing touch only local rows.
 */
namespace Valrelio.Application;

/// <summary>个性化品牌：新增时同步至 ERP；删除只清空个性化数据，真正删除在 ERP</summary>
public class CustomManufacturerService : BaseService
{
    public ErpService Erp { get; set; }

    public string AddCustomManufacturers(CustomManufacturerListInputDto result)
    {
        // Each item is mapped onto the row with its ManufacturerID, or onto a new one, before the
        // list is posted; the ERP reply string becomes the result.
        result.Items.ForEach(i => Save(Map(i, Get<CustomManufacturer>(i.ManufacturerID) ?? new CustomManufacturer())));
        return Erp.Post("/CustomManufacturer", result.Items);
    }

    public PageResult<CustomManufacturer> GetCustomManufacturerPageList(CustomManufacturerQuery query) =>
        Db.Set<CustomManufacturer>().Where(m => string.IsNullOrEmpty(query.ManufacturerName) || m.ManufacturerName.Contains(query.ManufacturerName)).OrderBy(m => m.Sort).ToPageResult(query);

    public CustomManufacturer GetCustomManufacturer(int mfgId) => Get<CustomManufacturer>(mfgId);

    /// <summary>只更新展示顺序</summary>
    public string UpdateCustomManufacturerList(CustomManufacturerListInputDto result)
    {
        // IDs with no row are skipped; the new Sort values rely on Get returning tracked entities,
        // since only the SaveChanges call below writes them.
        result.Items.ForEach(i => { if (Get<CustomManufacturer>(i.ManufacturerID) is { } m) m.Sort = i.Sort; });
        Db.SaveChanges();
        return "";
    }

    public string UpdateCustomManufacturer(CustomManufacturerInputDto model)
    {
        // Uses the ID carried inside the model rather than a separate argument; only the three
        // custom fields are overwritten.
        if (Get<CustomManufacturer>(model.ManufacturerID) is not { } manufacturer) return "记录不存在";
        (manufacturer.CustomName, manufacturer.Logo, manufacturer.Sort) = (model.CustomName, model.Logo, model.Sort);
        Db.SaveChanges();
        return "";
    }

    public string DelCustomManufacturer(int?[] manufacturerIDs)
    {
        // Overrides are nulled instead of the row being deleted, so the brand remains.
        foreach (var m in Db.Set<CustomManufacturer>().Where(m => manufacturerIDs.Contains(m.ManufacturerID))) (m.CustomName, m.Logo, m.Sort) = (null, null, null);
        Db.SaveChanges();
        return "";
    }
}
