/*
 * Exercises the admin API's SEO endpoints end to end through the shared ApiFixture, which posts,
 * gets, deletes, uploads CSV text and also gives direct database access. Each test creates its own
 * records, checks them through list and detail endpoints, then deletes them so later tests see no
 * leftovers. Endpoints answer with an empty string on success and a message on failure, so most
 * assertions compare against "" or an expected message.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

/// <summary>
/// Tests in one xUnit collection share the fixture and run one after another, so the prefix filters
/// used below are not raced by TaskTests.
/// </summary>
[Collection("api")]
public class SeoTests(ApiFixture api)
{
    [Fact]
    public async Task Tdk_configs_hold_maps_found_by_main_category_and_imported_per_page_kind()
    {
        // The saved config title keeps its {Name} placeholder as given, as the detail check shows.
        Assert.Equal("", await api.Post<string>("api/TDK/SaveTDKConfig", new { TDKCode = "Category", Title = "{Name} 分类", Maps = new[] { new { Name = "集成电路", Title = "IC 分类" } } }));
        // Single holds only while no other Category config exists in the database.
        var config = Assert.Single((await api.Get<PageResult<TDKConfig>>("api/TDK/GetTDKConfigList?TDKCode=Category")).ResultList);
        Assert.Equal("{Name} 分类", (await api.Get<TDKConfig>($"api/TDK/GetTDKDetail?TDKID={config.ID}")).Title);
        Assert.Equal("IC 分类", (await api.Get<TDKMap>("api/TDK/GetMainCategoryTDKMapDetail?tdkCode=Category&mainCategoryName=集成电路")).Title);

        // The header is row 1, so the empty-name line is row 3. The TI row from the same file is
        // still stored, as the single PageKind 3 map fetched below shows.
        Assert.Equal("第 3 行缺少页面名", await api.UploadCsv<string>($"api/TDK/BatchUploadMFGDetailTDKMaps?TDKID={config.ID}", "Name,Title\nTI,德州仪器\n,空\n"));
        Assert.Equal("", await api.UploadCsv<string>($"api/TDK/BatchUploadArticleDetailTDKMaps?TDKID={config.ID}", "Name,Title\n选型指南,文章\n"));
        Assert.Equal("", await api.UploadCsv<string>($"api/TDK/BatchUploadChildCategoryDetailTDKMaps?TDKID={config.ID}", "Name,Title\n运放,二级\n"));
        Assert.Equal("", await api.UploadCsv<string>($"api/TDK/BatchUploadTDKMaps?TDKID={config.ID}", "Name,Title\n存储器,一级\n"));
        // An unknown config is reported even though this file has only a Name column.
        Assert.Equal("TDK不存在", await api.UploadCsv<string>($"api/TDK/BatchUploadTDKMaps?TDKID={Guid.NewGuid()}", "Name\nx\n"));
        var brand = Assert.Single((await api.Get<PageResult<TDKMap>>($"api/TDK/GetTDKMapPageList?TDKID={config.ID}&PageKind=3")).ResultList);
        // Read straight from the database: article uploads are stored as PageKind 1 and
        // child-category uploads as PageKind 2.
        Assert.Equal(["选型指南", "运放"], new[] { 1, 2 }.Select(k => api.Db(db => db.Set<TDKMap>().Single(m => m.TDKID == config.ID && m.PageKind == k).Name)));
        Assert.Equal("一级", (await api.Get<TDKMap>("api/TDK/GetMainCategoryTDKMapDetail?tdkCode=Category&mainCategoryName=存储器")).Title);
        // The main-category lookup does not find the manufacturer row TI, so it returns null.
        Assert.Null(await api.Get<TDKMap>("api/TDK/GetMainCategoryTDKMapDetail?tdkCode=Category&mainCategoryName=TI"));

        brand.Title = "TI 品牌";
        Assert.Equal("", await api.Post<string>("api/TDK/SaveTDKMap", brand));
        Assert.Equal("TI 品牌", (await api.Get<TDKMap>($"api/TDK/GetTDKMapDetail?MapID={brand.ID}")).Title);
        Assert.Equal("", await api.Delete($"api/TDK/DeleteTDKMap/{brand.ID}"));
        // Without PageKind the list covers every kind, so the batch delete clears all remaining
        // maps and the count drops to 0.
        var rest = (await api.Get<PageResult<TDKMap>>($"api/TDK/GetTDKMapPageList?TDKID={config.ID}")).ResultList.Select(m => m.ID);
        Assert.Equal("", await api.Post<string>("api/TDK/BatchDeleteTDKMap", rest));
        Assert.Equal(0, (await api.Get<PageResult<TDKMap>>($"api/TDK/GetTDKMapPageList?TDKID={config.ID}")).TotalCount);
        Assert.Equal("", await api.Delete($"api/TDK/DeleteTDKConfing/{config.ID}"));
    }

    [Fact]
    public async Task Keywords_redirects_site_map_and_popular_searches_are_managed()
    {
        // Both keywords share the seo- prefix that the list filter below matches, giving a count
        // of 2.
        var ids = new[] { await api.Post<int?>("api/SEOkeyword/SaveSEOkeyword", new { Keyword = "seo-运放", Url = "/op" }), await api.Post<int?>("api/SEOkeyword/SaveSEOkeyword", new { Keyword = "seo-电阻" }) };
        Assert.Equal(2, (await api.Get<PageResult<SEOkeyword>>("api/SEOkeyword/GetKeywordList?Keyword=seo-")).TotalCount);
        Assert.Equal("/op", (await api.Get<SEOkeyword>($"api/SEOkeyword/GetSEOkeyword?id={ids[0]}")).Url);
        Assert.Equal("", await api.Delete($"api/SEOkeyword/DeleteSEOkeyword/{ids[0]}"));
        Assert.Equal("", await api.Post<string>("api/SEOkeyword/BatchDeleteSEOkeyword", new[] { ids[1] }));
        Assert.Equal(0, (await api.Get<PageResult<SEOkeyword>>("api/SEOkeyword/GetKeywordList?Keyword=seo-")).TotalCount);

        Assert.Equal("", await api.Post<string>("api/RedirectUrl/SaveRedirectUrl", new { FromUrl = "/old-a", ToUrl = "/new-a" }));
        // The second data row lacks ToUrl and counts as row 3 with the header. The first row, with
        // its 302 status, is still stored, as the lookup by FromUrl shows.
        Assert.Equal("第 3 行缺少地址", await api.UploadCsv<string>("api/RedirectUrl/BatchImportRedirectUrl", "FromUrl,ToUrl,StatusCode\n/old-b,/new-b,302\n/old-c,,301\n"));
        var redirect = Assert.Single((await api.Get<PageResult<RedirectUrl>>("api/RedirectUrl/GetRedirectUrlPageList?FromUrl=/old-b")).ResultList);
        Assert.Equal(302, (await api.Get<RedirectUrl>($"api/RedirectUrl/GetRedirectUrl?id={redirect.ID}")).StatusCode);
        Assert.Equal("", await api.Delete($"api/RedirectUrl/DeleteRedirectUrl/{redirect.ID}"));

        // No save endpoint is used for the site map, so entries go straight into the database.
        api.Db(db => db.Add(new SiteMapEntry { ID = Guid.NewGuid(), Url = "/sitemap-test/a", Priority = 0.8m, ChangeFreq = "daily", LastModified = DateTime.Now }));
        api.Db(db => db.Add(new SiteMapEntry { ID = Guid.NewGuid(), Url = "/sitemap-test/b", Priority = 0.5m, ChangeFreq = "weekly", LastModified = DateTime.Now }));
        // Filtering by Url and ChangeFreq together leaves only the daily entry with priority 0.8.
        Assert.Equal(0.8m, Assert.Single((await api.Get<PageResult<SiteMapDto>>("api/SiteMap/GetSiteMapPage?Url=/sitemap-test&ChangeFreq=daily")).ResultList).Priority);

        // Sort values are given out of order; the list returns them by ascending Sort, so ESP32
        // (1) comes before STM32 (2).
        Assert.Equal("", await api.Post<string>("api/PopularSearches/AddPopularSearches", new[] { new { Keyword = "hot-STM32", Sort = 2 }, new { Keyword = "hot-ESP32", Sort = 1 } }));
        var hot = (await api.Get<PageResult<PopularSearches>>("api/PopularSearches/GetPopularSearchesPageList?Keyword=hot-")).ResultList;
        Assert.Equal(["hot-ESP32", "hot-STM32"], hot.Select(h => h.Keyword));
        Assert.Equal("", await api.Post<string>("api/PopularSearches/DelPopularSearches", hot.Select(h => (int?)h.ID)));
        Assert.Empty((await api.Get<PageResult<PopularSearches>>("api/PopularSearches/GetPopularSearchesPageList?Keyword=hot-")).ResultList);
    }

    /// <summary>
    /// Both search-engine controllers expose the same routes, so one body checks both, and both
    /// pages are read as BingSubmission.
    /// </summary>
    [Theory]
    [InlineData("BingSubmission")]
    [InlineData("GoogleIndexApi")]
    public async Task Search_engine_urls_are_stored_once(string controller)
    {
        var url = $"https://shop.example/{controller}/p1";
        var id = await api.Post<int?>($"api/{controller}/SaveUrl?url={url}", null);
        // Saving the same URL again returns the existing id instead of adding a row.
        Assert.Equal(id, await api.Post<int?>($"api/{controller}/SaveUrl?url={url}", null));
        // Rows are the header, p1 (already stored), p2 and a quoted empty value, which is row 4.
        // p1 is not duplicated, so the list holds 2 entries.
        Assert.Equal("第 4 行缺少地址", await api.UploadCsv<string>($"api/{controller}/BatchUploadUrl", $"Url\n{url}\nhttps://shop.example/{controller}/p2\n\"\"\n"));
        var page = await api.Get<PageResult<BingSubmission>>($"api/{controller}/GetPageList?Url=shop.example/{controller}");
        Assert.Equal(2, page.TotalCount);
        Assert.Equal("", await api.Delete($"api/{controller}/DeleteUrl/{id}"));
        // The page was read before the single delete, so this batch still contains the removed id
        // and must succeed anyway.
        Assert.Equal("", await api.Post<string>($"api/{controller}/DelUrls", page.ResultList.Select(u => u.ID)));
        Assert.Equal(0, (await api.Get<PageResult<BingSubmission>>($"api/{controller}/GetPageList?Url=shop.example/{controller}")).TotalCount);
    }
}
