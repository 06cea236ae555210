/*
 * Drives the admin product, price, promoted-product, description, brand, new-arrival and module
 * endpoints end to end through the shared `api` fixture. Each test seeds rows straight into the
 * database with `api.Db`, calls the HTTP endpoints, and reads results back through list or detail
 * endpoints. All classes in the "api" collection share one fixture and one database, so data
 * written here stays visible to the other test classes. Filters therefore use part numbers and
 * names that only one test creates. Imports are posted as CSV text, and one export is parsed back
 * with MiniExcel.
 */
using System.Net;
using System.Net.Http.Json;
using System.Text;
using MiniExcelLibs;
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class ProductTests(ApiFixture api)
{
    /// <summary>
    /// Inserts one product and returns the ID read from the entity that the lambda hands back. The
    /// defaults are stock 10, price 1.5 and no manufacturer, and the URL is "/p/" plus the part
    /// number; the lookup test checks these exact values on AUTO05.
    /// </summary>
    int SeedProduct(string partNo, int? stock = 10, decimal? price = 1.5m, int? mfg = null) =>
        api.Db(db => db.Add(new Product { PartNo = partNo, Stock = stock, Price = price, Url = "/p/" + partNo, ManufacturerID = mfg, CreateTime = DateTime.Now }).Entity).ID;

    [Fact]
    public async Task Products_are_listed_and_looked_up_by_part_number_prefix()
    {
        var mfg = api.Db(db => db.Add(new Manufacturer { Name = "AutoMfg" }).Entity).ID;
        // Seeds AUTO00 to AUTO11 with the `D2` format. All twelve belong to the new manufacturer,
        // so the filtered total below is exactly 12.
        for (int i = 0; i < 12; i++) SeedProduct($"AUTO{i:D2}", mfg: mfg);
        // AUTOX has zero stock and no manufacturer, so the `InStock` and manufacturer filters both
        // keep it out of the first listing.
        SeedProduct("AUTOX", stock: 0);
        var page = await api.Post<PageResult<ProductEx>>("api/Product/GetList", new { PartNo = "AUTO", ManufacturerID = mfg, InStock = true, PageSize = 5 });
        // TotalCount counts every match (12), while ResultList holds only one page of `PageSize`
        // 5.
        Assert.Equal((12, 5, "AutoMfg"), (page.TotalCount, page.ResultList.Count, page.ResultList[0].ManufacturerName));
        Assert.Equal(0, (await api.Post<PageResult<ProductEx>>("api/Product/GetList", new { PartNo = "AUTOX", InStock = true })).TotalCount);

        var bare = await api.Get<List<ProductEx>>("api/Product/AutoPart?partNo=AUTO");
        // Thirteen seeded parts start with "AUTO", but only 10 come back, so the lookup caps its
        // result at 10 rows here.
        Assert.Equal(10, bare.Count);
        // Stock, price and URL stay null unless the matching `need*` flag is set in the query.
        Assert.All(bare, p => Assert.Equal((null, null, null), (p.Stock, p.Price, p.Url)));
        var full = Assert.Single(await api.Get<List<ProductEx>>("api/Product/AutoPart?partNo=AUTO05&needQty=true&needPrice=true&needUrl=true"));
        Assert.Equal((10, 1.5m, "/p/AUTO05"), (full.Stock, full.Price, full.Url));
        // "UTO" occurs inside every seeded part number but at the start of none, so the empty
        // result shows that matching is by prefix.
        Assert.Empty(await api.Get<List<ProductEx>>("api/Product/AutoPart?partNo=UTO"));

        // A client from the factory that does not go through the fixture's helpers, used for
        // endpoints called without the admin session.
        var anonymous = api.Factory.CreateClient();
        Assert.Equal("Pong", await anonymous.GetStringAsync("api/HealthCheck/Ping"));
        // The status is 200 whether or not the key matches, so these two calls only show that the
        // endpoint answers in both cases.
        Assert.Equal(HttpStatusCode.OK, (await anonymous.GetAsync("api/HealthCheck/ReSetEasyBomToken?key=wrong")).StatusCode);
        Assert.Equal(HttpStatusCode.OK, (await anonymous.GetAsync("api/HealthCheck/ReSetEasyBomToken?key=<HEALTH_CHECK_KEY>")).StatusCode);
    }

    [Fact]
    public async Task Prices_custom_prices_and_products_without_price()
    {
        var id = SeedProduct("PRICE-1");
        SeedProduct("NOPRICE-1", price: null);
        api.Db(db => db.Add(new CustomPrice { ProductID = id, Price = 0.99m, Currency = "USD", CreateTime = DateTime.Now }));
        api.Db(db => db.Add(new ProductPrice { ProductID = id, PartNo = "PRICE-1", Platform = "octopart", Price = 1.2m, CreateTime = DateTime.Now }));
        // The product has a list price of 1.5 and a custom price of 0.99, and the endpoint returns
        // the custom price.
        var custom = await api.Get<CustomPriceOutputDto>($"api/Product/GetProductPrice?productID={id}");
        Assert.Equal((0.99m, "PRICE-1"), (custom.Price, custom.PartNo));
        Assert.Equal(1.2m, Assert.Single((await api.Get<PageResult<ProductPrice>>("api/Product/GetProductPricePageList?PartNo=PRICE-1")).ResultList).Price);
        // The filter "PRICE-1" also matches "NOPRICE-1", and only that product has no price, so
        // this one row is the only result.
        Assert.Equal("NOPRICE-1", Assert.Single((await api.Get<PageResult<DisplayStoreCustomPrice>>("api/Product/ProductNoPricePage?PartNo=PRICE-1")).ResultList).PartNo);
    }

    [Fact]
    public async Task Promoted_products_are_imported_moved_exported_and_deleted_per_site()
    {
        Assert.Equal("第 3 行缺少料号", await api.UploadCsv<string>("api/Product/BatchImportTProduct", "PartNo,ManufacturerName,OwnSite\nTP-1,TI,site-a\n,TI,site-a\nTP-2,ST,site-a\nTP-3,ST,site-b\n"));
        var siteA = (await api.Get<PageResult<TProduct>>("api/Product/GetOProductPageList?OwnSite=site-a")).ResultList;
        Assert.Equal(2, siteA.Count);
        // An empty string means success. Only the first site-a product moves to site-c, which
        // leaves one product on site-a for the delete-by-site step.
        Assert.Equal("", await api.Post<string>("api/Product/BatchUpdateOwnSiteTProduct", new { OwnSite = "site-c", Ids = new[] { siteA[0].ID } }));
        var url = await api.Get<string>("api/Product/ExportTProduct?OwnSite=site-c");
        // The export endpoint returns a download URL rather than the file itself. The bytes are
        // fetched and read back as `TProduct` rows with MiniExcel's `Query`.
        var rows = new MemoryStream(await api.Client.GetByteArrayAsync(url)).Query<TProduct>().ToList();
        Assert.Equal(siteA[0].PartNo, Assert.Single(rows).PartNo);

        // Deleting by site removes the single product still on site-a and leaves site-b's product
        // alone, as the next two checks show.
        Assert.Equal("", await api.Delete("api/Product/BatchDeleteTProductByOwnSite?ownSite=site-a"));
        Assert.Empty((await api.Get<PageResult<TProduct>>("api/Product/GetOProductPageList?OwnSite=site-a")).ResultList);
        Assert.Single((await api.Get<PageResult<TProduct>>("api/Product/GetOProductPageList?OwnSite=site-b")).ResultList);
        // `HttpClient.DeleteAsync` cannot carry a body, so the ID list is sent through a
        // hand-built DELETE request.
        var request = new HttpRequestMessage(HttpMethod.Delete, "api/Product/BatchDeleteTProductByID") { Content = JsonContent.Create(new[] { siteA[0].ID }) };
        Assert.Equal(HttpStatusCode.OK, (await api.Client.SendAsync(request)).StatusCode);
        Assert.Empty((await api.Get<PageResult<TProduct>>("api/Product/GetOProductPageList?OwnSite=site-c")).ResultList);
    }

    [Fact]
    public async Task Platform_csv_is_written_in_gb2312()
    {
        SeedProduct("CSV-中文");
        // The export file name carries today's month and day. Any file left from an earlier run is
        // deleted so that the assertion reads only what this call writes.
        var file = Path.Combine(ApiFixture.Root, "src/wwwroot/res/platform/octopart", $"VALRELIO_octopart_{DateTime.Now:MMdd}.csv");
        if (File.Exists(file)) File.Delete(file);
        Assert.Equal(HttpStatusCode.OK, (await api.Client.GetAsync("api/Product/ExportProduct")).StatusCode);
        // On .NET Core, `GetEncoding("gb2312")` works only after `CodePagesEncodingProvider` is
        // registered in the process. Reading the Chinese part number back in this encoding shows
        // that the file was written in it.
        Assert.Contains("CSV-中文", File.ReadAllText(file, Encoding.GetEncoding("gb2312")));
    }

    [Fact]
    public async Task Daily_no_stock_and_region_products()
    {
        var id = api.Db(db => db.Add(new DailyNoStockProduct { ID = Guid.NewGuid(), PartNo = "NOSTOCK-1", CreateTime = DateTime.Now }).Entity).ID;
        // Moves the new row to state 1, so the page filtered on `State=1` finds it.
        Assert.Equal("", await api.Post<string>("api/Product/UpdateDailyNoStockProductState", new { Ids = new[] { id }, State = 1 }));
        Assert.Single((await api.Get<PageResult<DailyNoStockProductPageListItemDto>>("api/Product/DailyNoStockProductPage?PartNo=NOSTOCK-1&State=1")).ResultList);

        var product = SeedProduct("REGION-1");
        Assert.Equal("第 3 行的料号不存在", await api.UploadCsv<string>("api/Product/UploadRegionProducts", "PartNo,RegionID\nREGION-1,7\nNOPE,7\n"));
        // The region link stores the product's ID, so it must equal the ID returned by
        // `SeedProduct`.
        Assert.Equal(product, Assert.Single((await api.Get<PageResult<RegionProduct>>("api/Product/RegionProductPage?RegionID=7")).ResultList).ProductID);
        var request = new HttpRequestMessage(HttpMethod.Delete, "api/Product/DeleteRegionProducts") { Content = JsonContent.Create(new[] { product }) };
        Assert.Equal("", await (await api.Client.SendAsync(request)).Content.ReadAsStringAsync());
        Assert.Empty((await api.Get<PageResult<RegionProduct>>("api/Product/RegionProductPage?RegionID=7")).ResultList);
    }

    [Fact]
    public async Task Descriptions_and_keywords_rewrite_descriptions()
    {
        // Both descriptions are imported first, because the keyword replacement below works on
        // stored descriptions.
        Assert.Equal("", await api.UploadCsv<string>("api/ProductDescription/BatchImportProductDescription", "ProductID,Description\n801,Cheap op amp by ACME\n802,ACME timer\n"));
        Assert.Equal("", await api.Post<string>("api/ProductDescription/AddProductDescriptionKeyword", new { Keyword = "Cheap", Replacement = "Low-cost" }));
        Assert.Equal("第 3 行缺少关键字", await api.UploadCsv<string>("api/ProductDescription/UploadProductDescriptionKeywords", "Keyword,Replacement\nACME,Valrelio\n,x\n"));
        // Only product 801 is rewritten. Both rules apply to it, so "Cheap … ACME" becomes
        // "Low-cost … Valrelio", while 802 keeps "ACME timer".
        Assert.Equal("", await api.Post<string>("api/ProductDescription/UpdateDescriptionAndReplaceKeywords", new[] { 801 }));
        var d801 = Assert.Single((await api.Get<PageResult<ProductDescription>>("api/ProductDescription/GetProductDescriptionPageList?ProductID=801")).ResultList);
        Assert.Equal("Low-cost op amp by Valrelio", d801.Description);
        var d802 = Assert.Single((await api.Get<PageResult<ProductDescription>>("api/ProductDescription/GetProductDescriptionPageList?ProductID=802")).ResultList);
        Assert.Equal("ACME timer", (await api.Get<ProductDescription>($"api/ProductDescription/GetProductDescription?id={d802.ID}")).Description);
        d802.Description = "Timer";
        Assert.Equal("", await api.Post<string>("api/ProductDescription/SaveProductDescription", d802));
        Assert.Equal("", await api.Delete($"api/ProductDescription/DeleteProductDescription/{d802.ID}"));

        var keywords = (await api.Get<PageResult<ProductDescriptionKeywordPageListItemDto>>("api/ProductDescription/ProductDescriptionKeywordPage")).ResultList;
        // Collects every keyword ID and deletes them in one request, so the keyword total
        // afterwards is 0.
        var request = new HttpRequestMessage(HttpMethod.Delete, "api/ProductDescription/DeleteProductDescriptionKeywords") { Content = JsonContent.Create(keywords.Select(k => k.ID)) };
        await api.Client.SendAsync(request);
        Assert.Equal(0, (await api.Get<PageResult<ProductDescriptionKeywordPageListItemDto>>("api/ProductDescription/ProductDescriptionKeywordPage")).TotalCount);

        // Queues product 901 for a description update. The queued row is then removed by its own
        // ID, not by the product ID.
        Assert.Equal("", await api.UploadCsv<string>("api/ProductDescription/UploadNeedUpdateDescProductIds", "ProductID\n901\n"));
        var need = Assert.Single((await api.Get<PageResult<ProductDescriptionNeedUpdateDto>>("api/ProductDescription/GetProductDescriptionNeedUpdatePage?ProductID=901")).ResultList);
        request = new HttpRequestMessage(HttpMethod.Delete, "api/ProductDescription/DelProductDescriptionNeedUpdate") { Content = JsonContent.Create(new[] { need.ID }) };
        await api.Client.SendAsync(request);
        Assert.Empty((await api.Get<PageResult<ProductDescriptionNeedUpdateDto>>("api/ProductDescription/GetProductDescriptionNeedUpdatePage?ProductID=901")).ResultList);
    }

    [Fact]
    public async Task Brands_stock_information_and_promoted_brands()
    {
        var mfg = api.Db(db => db.Add(new Manufacturer { Name = "StockMfg" }).Entity).ID;
        SeedProduct("STK-1", stock: 5, mfg: mfg);
        SeedProduct("STK-2", stock: 7, mfg: mfg);
        Assert.Single((await api.Get<PageResult<ManufacturerDto>>("api/Manufacturer/GetPageList?Name=StockMfg")).ResultList);
        // Sets the stock display flag and remark on the manufacturer that the two products below
        // belong to.
        Assert.Equal("", await api.Post<string>("api/Manufacturer/UpdateManufacturer", new { ID = mfg, ShowInStock = true, StockRemark = "现货" }));
        var info = (await api.Get<List<ManufacturerOutputDto>>("api/Manufacturer/GetMfgList")).Single(m => m.ID == mfg);
        // ProductCount is the 2 seeded products, and StockQty is their summed stock, 5 + 7 = 12.
        Assert.Equal((2, 12, true, "现货"), (info.ProductCount, info.StockQty, info.ShowInStock, info.StockRemark));

        Assert.Equal("第 2 行缺少品牌名", await api.UploadCsv<string>("api/TManufacturer/BatchImportTManufacturer", "ManufacturerName,Sort\n,1\nT-Brand,2\n"));
        var brand = Assert.Single((await api.Get<PageResult<TManufacturer>>("api/TManufacturer/GetTManufacturerPageList?ManufacturerName=T-Brand")).ResultList);
        // With `id` in the query the save updates that brand, and the next read shows Sort 9.
        Assert.Equal("", await api.Post<string>($"api/TManufacturer/SaveTManufacturer?id={brand.ID}", new { ManufacturerName = "T-Brand", Sort = 9 }));
        Assert.Equal(9, (await api.Get<TManufacturer>($"api/TManufacturer/GetTManufacturer?id={brand.ID}")).Sort);
        // Without `id` the save creates a new brand, T-Brand2, which is removed later by batch
        // delete.
        await api.Post<string>("api/TManufacturer/SaveTManufacturer", new { ManufacturerName = "T-Brand2" });
        Assert.Equal("", await api.Delete($"api/TManufacturer/DeleteTManufacturer/{brand.ID}"));
        var other = (await api.Get<PageResult<TManufacturer>>("api/TManufacturer/GetTManufacturerPageList?ManufacturerName=T-Brand2")).ResultList[0];
        Assert.Equal("", await api.Post<string>("api/TManufacturer/BatchDeleteTManufacturer", new[] { other.ID }));
        // The "T-Brand" filter also matches T-Brand2, so this list is empty only if both the
        // single delete and the batch delete took effect.
        Assert.Empty((await api.Get<PageResult<TManufacturer>>("api/TManufacturer/GetTManufacturerPageList?ManufacturerName=T-Brand")).ResultList);
    }

    [Fact]
    public async Task New_arrivals_and_recommended_modules()
    {
        // A save without an ID creates the arrival and returns its new Guid. The next call puts
        // that Guid in the route to update the same row.
        var arrival = await api.Post<Guid>("api/NewArrival/SaveNewArrival", new { ProductID = 1, PartNo = "NEW-1" });
        await api.Post<Guid>($"api/NewArrival/SaveNewArrival/{arrival}", new { ProductID = 1, PartNo = "NEW-1", Remark = "到货" });
        Assert.Single((await api.Get<PageResult<NewArrival>>("api/NewArrival/GetPageList?PartNo=NEW-1")).ResultList);
        Assert.Equal("到货", (await api.Get<NewArrival>($"api/NewArrival/GetNewArrival?id={arrival}")).Remark);
        Assert.Equal("", await api.Delete($"api/NewArrival/DeleteNewArrival/{arrival}"));

        var p1 = SeedProduct("MOD-1");
        var p2 = SeedProduct("MOD-2");
        var module = await api.Post<int>("api/Module/AddModule", new { ModuleName = "热推MCU" });
        // Updating returns the module ID, which must be the same one `AddModule` returned.
        Assert.Equal(module, await api.Put<int>($"api/Module/UpdateModule/{module}", new { ModuleName = "热推MCU", Sort = 3 }));
        Assert.Equal(3, Assert.Single((await api.Get<PageResult<Module>>("api/Module/GetList?ModuleName=热推MCU")).ResultList).Sort);
        await api.Post<string>("api/Module/AddModuleProduct", new { ModuleID = module, ProductIds = new[] { p1, p2 } });
        // After adding both products and removing MOD-1, only MOD-2 is left in the module.
        await api.Post<string>("api/Module/DelModuleProduct", new { ModuleID = module, ProductIds = new[] { p1 } });
        Assert.Equal("MOD-2", Assert.Single((await api.Get<ModuleEx>($"api/Module/GetModule?moduleId={module}")).Products).PartNo);
        Assert.Single((await api.Get<PageResult<ModuleProductEx>>($"api/Module/GetModuleProductPageList?ModuleID={module}")).ResultList);
        await api.Delete($"api/Module/DeleteModule/{module}");
        // Once the module is deleted, the detail endpoint returns null rather than an error.
        Assert.Null(await api.Get<ModuleEx>($"api/Module/GetModule?moduleId={module}"));
    }
}
