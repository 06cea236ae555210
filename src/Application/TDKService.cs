/*
 * Manages TDK configurations and the page entries (TDKMap) under them. A configuration is saved
 * together with any maps submitted with it. Maps can also be listed, looked up for a main
 * category, saved one by one, or imported from a sheet. Which import method is called fixes the
 * page kind at 0, 1, 2 or 3.
 */
namespace Valrelio.Application;

/// <summary>TDK 配置与页面 TDK</summary>
public class TDKService : BaseService
{
    public PageResult<TDKConfig> GetTDKConfigList(TDKConfigQuery query) =>
        Db.Set<TDKConfig>().Where(c => string.IsNullOrEmpty(query.TDKCode) || c.TDKCode.Contains(query.TDKCode)).OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public TDKConfig GetTDKDetail(Guid? tdkID) => Get<TDKConfig>(tdkID);

    /// <summary>保存配置，并保存随之提交的页面 TDK</summary>
    public string SaveTDKConfig(TDKConfigEx model)
    {
        // The config's ID is taken from Save so that each submitted map is linked to it before
        // being saved.
        var id = (Guid)Save(Map(model, Get<TDKConfig>(model.ID) ?? new TDKConfig()));
        model.Maps?.ForEach(m => { m.TDKID = id; Save(m); });
        return "";
    }

    public string DeleteTDKConfing(Guid? tdkID) => Delete<TDKConfig>(tdkID);

    /// <summary>
    /// A null TDKID or PageKind, or an empty Name, turns that filter off.
    /// </summary>
    public PageResult<TDKMap> GetTDKMapPageList(TDKMapQuery query) =>
        Db.Set<TDKMap>().Where(m => (query.TDKID == null || m.TDKID == query.TDKID) && (query.PageKind == null || m.PageKind == query.PageKind) && (string.IsNullOrEmpty(query.Name) || m.Name.Contains(query.Name)))
            .OrderByDescending(m => m.CreateTime).ToPageResult(query);

    public TDKMap GetTDKMapDetail(Guid? mapID) => Get<TDKMap>(mapID);

    /// <summary>编码为 tdkCode 的配置下，名为 mainCategoryName 的一级分类页面 TDK</summary>
    public async Task<TDKMap> GetMainCategoryTDKMapDetail(string tdkCode, string mainCategoryName)
    {
        // Kept as a query of IDs so the map lookup runs as a single statement. PageKind 0 is the
        // kind that BatchUploadTDKMaps imports.
        var config = Db.Set<TDKConfig>().Where(c => c.TDKCode == tdkCode).Select(c => c.ID);
        return Db.Set<TDKMap>().FirstOrDefault(m => config.Contains(m.TDKID) && m.PageKind == 0 && m.Name == mainCategoryName);
    }

    public string SaveTDKMap(TDKMap model) => Saved(model);

    public string DeleteTDKMap(Guid? mapID) => Delete<TDKMap>(mapID);

    public string BatchUploadTDKMaps(Guid? tdkID) => Import(tdkID, 0);
    public string BatchUploadArticleDetailTDKMaps(Guid? tdkID) => Import(tdkID, 1);
    public string BatchUploadChildCategoryDetailTDKMaps(Guid? tdkID) => Import(tdkID, 2);
    public string BatchUploadMFGDetailTDKMaps(Guid? tdkID) => Import(tdkID, 3);

    /// <summary>导入上传表格（列 Name、Url、Title、Description、Keywords）为该配置下某类页面的 TDK</summary>
    string Import(Guid? tdkID, int pageKind)
    {
        // The configuration must exist before any row is imported.
        if (Get<TDKConfig>(tdkID) == null) return "TDK不存在";
        return Import<TDKMap>(row =>
        {
            (row.ID, row.TDKID, row.PageKind) = (Guid.Empty, tdkID.Value, pageKind);
            // A row with a blank name is rejected before Save.
            return !string.IsNullOrWhiteSpace(row.Name) && Save(row) != null;
        }, "缺少页面名");
    }

    public string BatchDeleteTDKMap(Guid?[] ids) => DeleteAll<TDKMap>(ids);
}
