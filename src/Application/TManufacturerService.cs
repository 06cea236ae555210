/*
 * Lists, edits, deletes and imports promoted brands, ordered by Sort with a name-substring filter.
 * Imported rows with a blank brand name are rejected before Save.
 */
namespace Valrelio.Application;

/// <summary>推广品牌</summary>
public class TManufacturerService : BaseService
{
    public PageResult<TManufacturer> GetTManufacturerPageList(TManufacturerQuery query) =>
        Db.Set<TManufacturer>().Where(m => string.IsNullOrEmpty(query.ManufacturerName) || m.ManufacturerName.Contains(query.ManufacturerName)).OrderBy(m => m.Sort).ToPageResult(query);

    public TManufacturer GetTManufacturer(int? id) => Get<TManufacturer>(id);

    /// <summary>
    /// Maps the input onto the stored brand for id, or onto a new brand when none is found, and
    /// returns Saved's text.
    /// </summary>
    public string SaveTManufacturer(int? id, TManufacturerInputDto model) => Saved(Map(model, Get<TManufacturer>(id) ?? new TManufacturer()));

    public string DeleteTManufacturer(int? id) => Delete<TManufacturer>(id);

    public string BatchDeleteTManufacturer(int?[] ids) => DeleteAll<TManufacturer>(ids);

    /// <summary>导入上传表格（列 ManufacturerName、Sort）</summary>
    public string BatchImportTManufacturer() => Import<TManufacturer>(row => !string.IsNullOrWhiteSpace(row.ManufacturerName) && Save(row) != null, "缺少品牌名");
}
