/*
 * Admin operations for the category tree and per-category content. Top-level categories come with
 * a child count computed in the query, and children are mapped to output DTOs. Popular products,
 * related links and FAQs are saved, batch-deleted and listed by Sort through the BaseService
 * helpers. Definition, overview and video URL share one CategoryContent row per category, which
 * SaveContent creates on first save and Content reads. The category article links are replaced as
 * a whole.
 */
namespace Valrelio.Application;

/// <summary>分类树及分类的热门产品、相关链接、问答、定义、文章、概览与视频</summary>
public class CategoryService : BaseService
{
    public ResourceService ResourceService { get; set; }

    public List<PCategoryOutputDto> GetMainCategorys(string categoryName) =>
        Db.Set<Category>().Where(c => c.ParentID == null && (string.IsNullOrEmpty(categoryName) || c.CategoryName.Contains(categoryName))).OrderBy(c => c.Sort)
            .Select(c => new PCategoryOutputDto { ID = c.ID, CategoryName = c.CategoryName, Sort = c.Sort, ChildCount = Db.Set<Category>().Count(x => x.ParentID == c.ID) }).ToList();

    public List<CategoryOutputDto> GetChildCategorys(int categoryID) =>
        Db.Set<Category>().Where(c => c.ParentID == categoryID).OrderBy(c => c.Sort).AsEnumerable().Select(c => Map(c, new CategoryOutputDto())).ToList();

    /// <summary>
    /// Map copies the DTO, including any key it carries, onto a fresh entity. Save then updates the
    /// row when that key exists and inserts otherwise. AddOrUpdateCategoryRelated and
    /// AddOrUpdateCategoryFAQ work the same way.
    /// </summary>
    public async Task<string> AddOrUpdatePopularProduct(AddOrUpdatePopularProductDto dto) => Saved(Map(dto, new PopularProduct()));

    /// <summary>导入上传表格（列 CategoryID、PartNo、Sort）；返回料号不存在的行号</summary>
    public async Task<string> ImportPopularProduct() => Import<PopularProduct>(row =>
        Db.Set<Product>().FirstOrDefault(p => p.PartNo == row.PartNo) is { } product && Save(new PopularProduct { CategoryID = row.CategoryID, ProductID = product.ID, PartNo = product.PartNo, Sort = row.Sort }) != null, "的料号不存在");

    public async Task<string> DelPopularProduct(int?[] ids) => DeleteAll<PopularProduct>(ids);

    public async Task<PageResult<PopularProductViewModel>> GetPopularProductByPage(QueryPopularProductDto dto) =>
        MapPage<PopularProduct, PopularProductViewModel>(Db.Set<PopularProduct>().Where(p => dto.CategoryID == null || p.CategoryID == dto.CategoryID).OrderBy(p => p.Sort).ToPageResult(dto));

    public async Task<PopularProductViewModel> GetPopularProduct(int id) => Get<PopularProduct>(id) is { } p ? Map(p, new PopularProductViewModel()) : null;

    public async Task<string> AddOrUpdateCategoryRelated(AddOrUpdateCategoryRelatedDto dto) => Saved(Map(dto, new CategoryRelated()));

    public async Task<string> DelCategoryRelated(int?[] ids) => DeleteAll<CategoryRelated>(ids);

    public async Task<CategoryRelatedViewModel> GetCategoryRelated(int? categoryID) =>
        new() { CategoryID = categoryID, Items = Db.Set<CategoryRelated>().Where(r => r.CategoryID == categoryID).OrderBy(r => r.Sort).ToList() };

    public async Task<string> AddOrUpdateCategoryFAQ(AddOrUpdateCategoryFAQDto dto) => Saved(Map(dto, new CategoryFAQ()));

    public async Task<string> DelCategoryFAQ(int?[] ids) => DeleteAll<CategoryFAQ>(ids);

    public async Task<FAQViewModel> GetCategoryFAQ(int? categoryID) =>
        new() { CategoryID = categoryID, Items = Db.Set<CategoryFAQ>().Where(f => f.CategoryID == categoryID).OrderBy(f => f.Sort).ToList() };

    /// <summary>分类内容（定义、概览、视频）每个分类一条，按需新建</summary>
    string SaveContent(int categoryID, Action<CategoryContent> change)
    {
        // CategoryContent is fetched by category ID, so there is one row per category. A missing
        // row is added to the context here and saved together with the change.
        var content = Get<CategoryContent>(categoryID) ?? Db.Add(new CategoryContent { CategoryID = categoryID }).Entity;
        change(content);
        Db.SaveChanges();
        return "";
    }

    /// <summary>
    /// The read-only counterpart: a missing row yields an unsaved blank content, so the view models
    /// still carry the category ID.
    /// </summary>
    CategoryContent Content(int categoryID) => Get<CategoryContent>(categoryID) ?? new CategoryContent { CategoryID = categoryID };

    public async Task<string> AddOrUpdateCategoryDefine(AddOrUpdateCategoryDefineDto dto) => SaveContent(dto.CategoryID, c => c.Definition = dto.Definition);
    public async Task<CategoryDefineViewModel> GetCategoryDefine(int categoryID) => Map(Content(categoryID), new CategoryDefineViewModel());

    public List<ArticleEx> GetCategoryArticleList(int id)
    {
        // The article IDs stay a subquery, so the database is queried once. The articles come
        // newest first and carry only their own fields, without FAQs or tags.
        var articleIds = Db.Set<CategoryArticle>().Where(c => c.CategoryID == id).Select(c => c.ArticleID);
        return Db.Set<Article>().Where(a => articleIds.Contains(a.ID)).OrderByDescending(a => a.CreateTime).AsEnumerable().Select(a => Map(a, new ArticleEx())).ToList();
    }

    public string SaveCategoryArticle(CategoryArticleDto dto)
    {
        // The category's article list is replaced in full, and an empty ArticleIds clears it.
        Replace<CategoryArticle>(c => c.CategoryID == dto.CategoryID, dto.ArticleIds.Select(a => new CategoryArticle { CategoryID = dto.CategoryID, ArticleID = a }));
        return "";
    }

    public async Task<string> SaveMainCategoryOverView(SaveCategoryOverViewViewModel viewModel) => SaveContent(viewModel.CategoryID, c => c.OverView = viewModel.OverView);
    public async Task<MainCategoryOverViewDto> GetMainCategoryOverView(int categoryId) => Map(Content(categoryId), new MainCategoryOverViewDto());
    /// <summary>
    /// Delegates the upload to ResourceService with the "category" argument.
    /// </summary>
    public UploadResult UploadCategoryFile() => ResourceService.Upload("category");
    public async Task<string> SaveMainCategoryVideoUrl(SaveCategoryVideoUrlViewModel viewModel) => SaveContent(viewModel.CategoryID, c => c.VideoUrl = viewModel.VideoUrl);
    public async Task<MainCategoryVideoDto> GetMainCategoryVideoUrl(int categoryId) => Map(Content(categoryId), new MainCategoryVideoDto());
}
