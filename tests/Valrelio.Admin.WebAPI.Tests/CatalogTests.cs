/*
 * Drives the catalog admin API end to end through the shared ApiFixture. It covers the category
 * tree, popular products, related links, FAQs, definition, overview and video, file upload and
 * category articles, plus the custom category, brand, product and price endpoints and what they
 * push to the ERP side. Each test seeds rows either straight into the database with api.Db or
 * through earlier API calls, then reads them back through list and detail endpoints, so the steps
 * inside a test depend on their order. Write endpoints answer an empty string on success and a
 * message string on rejection, and the assertions compare those strings.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

/// <summary>
/// xUnit does not run classes of one collection in parallel, so these tests use the fixture's
/// database one after another. Distinctive names and IDs such as the "树-" prefix or 7101 keep each
/// filter narrow enough for Assert.Single.
/// </summary>
[Collection("api")]
public class CatalogTests(ApiFixture api)
{
    [Fact]
    public async Task Category_tree_popular_products_and_related_data()
    {
        // The parent is inserted directly, and its generated ID becomes the child's ParentID and
        // the category used by every later call in this test.
        var main = api.Db(db => db.Add(new Category { CategoryName = "树-集成电路" }).Entity).ID;
        api.Db(db => db.Add(new Category { CategoryName = "树-运放", ParentID = main }));
        // Only the parent matches the "树-" prefix as a main category, because the child has a
        // ParentID; its ChildCount of 1 comes from that single child.
        Assert.Equal(1, Assert.Single(await api.Get<List<PCategoryOutputDto>>("api/Category/GetMainCategorys?categoryName=树-")).ChildCount);
        Assert.Equal("树-运放", Assert.Single(await api.Get<List<CategoryOutputDto>>($"api/Category/GetChildCategorys?categoryID={main}")).CategoryName);

        api.Db(db => db.Add(new Product { PartNo = "POP-1", CreateTime = DateTime.Now }));
        // Row 1 is the CSV header, so POP-1 is row 2 and the unknown part NOPE is row 3, which the
        // message names. The list read below still holds POP-1, so rows before the failing row are
        // kept.
        Assert.Equal("第 3 行的料号不存在", await api.UploadCsv<string>("api/Category/ImportPopularProduct", $"CategoryID,PartNo,Sort\n{main},POP-1,1\n{main},NOPE,2\n"));
        // Unlike the import, this call succeeds for a part number with no seeded Product row.
        Assert.Equal("", await api.Post<string>("api/Category/AddOrUpdatePopularProduct", new { CategoryID = main, ProductID = 5, PartNo = "POP-2", Sort = 2 }));
        var popular = (await api.Get<PageResult<PopularProductViewModel>>($"api/Category/GetPopularProductByPage?CategoryID={main}")).ResultList;
        // Sort 1 and 2 give POP-1 then POP-2, so popular[1] on the next call is POP-2.
        Assert.Equal(["POP-1", "POP-2"], popular.Select(p => p.PartNo));
        Assert.Equal("POP-2", (await api.Get<PopularProductViewModel>($"api/Category/GetPopularProduct?id={popular[1].ID}")).PartNo);
        // Deletion takes an array of nullable IDs; removing POP-1 leaves one entry.
        Assert.Equal("", await api.Post<string>("api/Category/DelPopularProduct", new int?[] { popular[0].ID }));
        Assert.Single((await api.Get<PageResult<PopularProductViewModel>>($"api/Category/GetPopularProductByPage?CategoryID={main}")).ResultList);

        await api.Post<string>("api/Category/AddOrUpdateCategoryRelated", new { CategoryID = main, Title = "选型", Url = "/guide" });
        var related = Assert.Single((await api.Get<CategoryRelatedViewModel>($"api/Category/GetCategoryRelated?categoryID={main}")).Items);
        await api.Post<string>("api/Category/DelCategoryRelated", new int?[] { related.ID });
        Assert.Empty((await api.Get<CategoryRelatedViewModel>($"api/Category/GetCategoryRelated?categoryID={main}")).Items);
        // FAQs follow the same cycle as related links: add, read the single item, delete it by an
        // ID array, and read an empty list.
        await api.Post<string>("api/Category/AddOrUpdateCategoryFAQ", new { CategoryID = main, Question = "Q", Answer = "A" });
        var faq = Assert.Single((await api.Get<FAQViewModel>($"api/Category/GetCategoryFAQ?categoryID={main}")).Items);
        await api.Post<string>("api/Category/DelCategoryFAQ", new int?[] { faq.ID });
        Assert.Empty((await api.Get<FAQViewModel>($"api/Category/GetCategoryFAQ?categoryID={main}")).Items);
    }

    [Fact]
    public async Task Main_category_definition_overview_video_and_articles()
    {
        // No Category row is seeded for 4242 here; the definition, overview and video are saved
        // and read back by that ID alone.
        await api.Post<string>("api/Category/AddOrUpdateCategoryDefine", new { CategoryID = 4242, Definition = "定义" });
        await api.Post<string>("api/Category/SaveMainCategoryOverView", new { CategoryID = 4242, OverView = "概览" });
        await api.Post<string>("api/Category/SaveMainCategoryVideoUrl", new { CategoryID = 4242, VideoUrl = "/v.mp4" });
        Assert.Equal("定义", (await api.Get<CategoryDefineViewModel>("api/Category/GetCategoryDefine?categoryID=4242")).Definition);
        // The overview and video readers take the ID as a route segment, not as a query string.
        Assert.Equal("概览", (await api.Get<MainCategoryOverViewDto>("api/Category/GetMainCategoryOverView/4242")).OverView);
        Assert.Equal("/v.mp4", (await api.Get<MainCategoryVideoDto>("api/Category/GetMainCategoryVideoUrl/4242")).VideoUrl);
        // A one-byte file is uploaded, and only the prefix of the returned URL is checked.
        Assert.StartsWith("/res/category/", (await api.Upload<UploadResult>("api/Category/UploadCategoryFile", "o.pdf", [1])).Url);

        var article = await api.Post<Guid>("api/Article/SaveArticle", new { Title = "分类文章" });
        Assert.Equal("", await api.Post<string>("api/Category/SaveCategoryArticle", new { CategoryID = 4242, ArticleIds = new[] { article } }));
        Assert.Equal("分类文章", Assert.Single(await api.Get<List<ArticleEx>>("api/Category/GetCategoryArticleList?id=4242")).Title);
    }

    [Fact]
    public async Task Custom_categories_and_brands_reach_the_erp_and_delete_keeps_the_row()
    {
        Assert.Equal("", await api.Post<string>("api/CustomCategory/AddCustomCategorys", new { Items = new[] { new { CategoryID = 7101, CategoryName = "定制-A", CustomName = "A+" }, new { CategoryID = 7102, CategoryName = "定制-B", CustomName = "B+" } } }));
        // ErpReceived returns what the ERP side got on that path. The last payload holding 7102,
        // the second item, shows the batch was forwarded.
        Assert.Contains("7102", (await ApiFixture.ErpReceived("/CustomCategory"))[^1]);
        Assert.Equal("", await api.Post<string>("api/CustomCategory/UpdateCustomCategoryList", new { Items = new[] { new { CategoryID = 7101, Sort = 2 }, new { CategoryID = 7102, Sort = 1 } } }));
        // A was inserted first but given Sort 2, and B was given Sort 1. The list coming back as B
        // then A shows ordering by Sort rather than by insertion.
        Assert.Equal(["定制-B", "定制-A"], (await api.Get<PageResult<CustomCategory>>("api/CustomCategory/GetCustomCategoryPageList?CategoryName=定制-")).ResultList.Select(c => c.CategoryName));
        Assert.Equal("", await api.Post<string>("api/CustomCategory/UpdateCustomCategory/7101", new { CustomName = "A++", Image = "/a.png", Sort = 2 }));
        Assert.Equal("A++", (await api.Get<CustomCategory>("api/CustomCategory/GetCustomCategory?categoryID=7101")).CustomName);
        Assert.Equal("", await api.Post<string>("api/CustomCategory/DelCustomCategory", new int?[] { 7101 }));
        var cleared = await api.Get<CustomCategory>("api/CustomCategory/GetCustomCategory?categoryID=7101");
        // Deleting a custom category keeps the row: the reread still has its CategoryName, while
        // CustomName and Image are cleared.
        Assert.Equal(("定制-A", null, null), (cleared.CategoryName, cleared.CustomName, cleared.Image));

        Assert.Equal("", await api.Post<string>("api/CustomManufacturer/AddCustomManufacturers", new { Items = new[] { new { ManufacturerID = 7201, ManufacturerName = "定制品牌", CustomName = "X" } } }));
        Assert.Contains("定制品牌", (await ApiFixture.ErpReceived("/CustomManufacturer"))[^1]);
        Assert.Equal("", await api.Post<string>("api/CustomManufacturer/UpdateCustomManufacturerList", new { Items = new[] { new { ManufacturerID = 7201, Sort = 5 } } }));
        Assert.Equal("", await api.Post<string>("api/CustomManufacturer/UpdateCustomManufacturer", new { ManufacturerID = 7201, CustomName = "Y", Sort = 5 }));
        // The is var pattern always matches, so the default branch is never taken; it only binds
        // the single result to build the tuple.
        Assert.Equal(("Y", 5), Assert.Single((await api.Get<PageResult<CustomManufacturer>>("api/CustomManufacturer/GetCustomManufacturerPageList?ManufacturerName=定制品牌")).ResultList) is var m ? (m.CustomName, m.Sort) : default);
        Assert.Equal("", await api.Post<string>("api/CustomManufacturer/DelCustomManufacturer", new int?[] { 7201 }));
        // As with categories, deleting a custom brand keeps the row and its name while clearing
        // CustomName.
        Assert.Equal(("定制品牌", null), (await api.Get<CustomManufacturer>("api/CustomManufacturer/GetCustomManufacturer?mfgId=7201")) is var c ? (c.ManufacturerName, c.CustomName) : default);
    }

    [Fact]
    public async Task Custom_products_and_prices()
    {
        Assert.Equal("", await api.Post<string>("api/CustomProduct/AddCustomProducts", new { Items = new[] { new { ProductID = 73001, SKU = "SKU-ALPHA-1", Classification = "定制" }, new { ProductID = 73002, SKU = "SKU-BETA-2", Classification = "定制" } } }));
        Assert.Contains("SKU-BETA-2", (await ApiFixture.ErpReceived("/CustomProduct"))[^1]);
        Assert.Equal("", await api.Post<string>("api/CustomPrice/SaveCustomPrice", new { ProductID = 73001, Price = 2.5m, Currency = "USD" }));
        // The lowercase "alpha" finds SKU-ALPHA-1, so the SKU filter ignores case. The price saved
        // just before comes back as CustomPrice on the product row.
        var found = Assert.Single((await api.Get<PageResult<CustomProductEx>>("api/CustomProduct/GetCustomProductPageList?SKU=alpha")).ResultList);
        Assert.Equal((73001, 2.5m), (found.ProductID, found.CustomPrice));
        // "3002" occurs inside 73002 but not inside 73001, so the single match shows ProductID is
        // matched as a substring rather than exactly.
        Assert.Single((await api.Get<PageResult<CustomProductEx>>("api/CustomProduct/GetCustomProductPageList?ProductID=3002")).ResultList);

        Assert.Equal("", await api.Post<string>("api/CustomProduct/UpdateCustomProductList", new { Items = new[] { new { ProductID = 73002, Sort = 1, Classification = "改不了" } } }));
        // The list update changed Sort to 1 but left Classification at its old value.
        Assert.Equal(("定制", 1), (await api.Get<CustomProduct>("api/CustomProduct/GetCustomProduct?productID=73002")) is var p ? (p.Classification, p.Sort) : default);
        Assert.Equal("", await api.Post<string>("api/CustomProduct/UpdateCustomProduct/73002", new { SKU = "SKU-BETA-2", Classification = "特价", Sort = 1 }));
        // The single-product update, by contrast, does change Classification.
        Assert.Equal("特价", (await api.Get<CustomProduct>("api/CustomProduct/GetCustomProduct?productID=73002")).Classification);
        Assert.Equal("", await api.Post<string>("api/CustomProduct/DelCustomProduct", new { Items = new[] { new { ProductID = 73002 } } }));
        // Unlike categories and brands, deleting a custom product removes the row, so the read
        // returns null.
        Assert.Null(await api.Get<CustomProduct>("api/CustomProduct/GetCustomProduct?productID=73002"));

        Assert.Equal(2.5m, Assert.Single((await api.Get<PageResult<CustomPrice>>("api/CustomPrice/GetCustomPricePageList?ProductID=73001")).ResultList).Price);
        Assert.Equal("USD", (await api.Get<CustomPrice>("api/CustomPrice/GetCustomPrice?productID=73001")).Currency);
        // Price deletion takes product IDs and removes the row entirely.
        Assert.Equal("", await api.Post<string>("api/CustomPrice/DelCustomPrice", new int?[] { 73001 }));
        Assert.Null(await api.Get<CustomPrice>("api/CustomPrice/GetCustomPrice?productID=73001"));
    }
}
