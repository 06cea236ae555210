/*
 * Keeps per-category display overrides (custom name, image and order) locally and pushes new ones
 * to the ERP through ErpService. Adding upserts each item and then posts the whole list; updating
 * and clearing touch only local rows.
 */
namespace Valrelio.Application;

/// <summary>个性化分类：新增时同步至 ERP；删除只清空个性化数据，真正删除在 ERP</summary>
public class CustomCategoryService : BaseService
{
    public ErpService Erp { get; set; }

    public string AddCustomCategorys(CustomCategoryListInputDto result)
    {
        // Each item is mapped onto the row with its CategoryID, or onto a new one, before the list
        // is posted; the ERP reply string becomes the result.
        result.Items.ForEach(i => Save(Map(i, Get<CustomCategory>(i.CategoryID) ?? new CustomCategory())));
        return Erp.Post("/CustomCategory", result.Items);
    }

    public PageResult<CustomCategory> GetCustomCategoryPageList(CustomCategoryQuery query) =>
        Db.Set<CustomCategory>().Where(c => string.IsNullOrEmpty(query.CategoryName) || c.CategoryName.Contains(query.CategoryName)).OrderBy(c => c.Sort).ToPageResult(query);

    public CustomCategory GetCustomCategory(int categoryID) => Get<CustomCategory>(categoryID);

    /// <summary>只更新展示顺序</summary>
    public string UpdateCustomCategoryList(CustomCategoryListInputDto result)
    {
        // IDs with no row are skipped; the new Sort values rely on Get returning entities that Db
        // tracks, since only the SaveChanges call below writes them.
        result.Items.ForEach(i => { if (Get<CustomCategory>(i.CategoryID) is { } c) c.Sort = i.Sort; });
        Db.SaveChanges();
        return "";
    }

    public string UpdateCustomCategory(int categoryID, CustomCategoryInputDto model)
    {
        if (Get<CustomCategory>(categoryID) is not { } category) return "记录不存在";
        (category.CustomName, category.Image, category.Sort) = (model.CustomName, model.Image, model.Sort);
        Db.SaveChanges();
        return "";
    }

    public string DelCustomCategory(int?[] categoryIds)
    {
        // The custom fields are set to null instead of the row being deleted, so the category
        // stays and only loses its overrides.
        foreach (var category in Db.Set<CustomCategory>().Where(c => categoryIds.Contains(c.CategoryID))) (category.CustomName, category.Image, category.Sort) = (null, null, null);
        Db.SaveChanges();
        return "";
    }
}
