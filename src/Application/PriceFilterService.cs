/*
 * Keeps the product links whose prices are not shown, using the URL-list base: add one link, page
 * by URL substring, delete by ids, or bulk upload.
 */
namespace Valrelio.Application;

/// <summary>不显示价格的产品链接</summary>
public class PriceFilterService : UrlListService<PriceFilter>
{
    public async Task<string> AddPriceFilter(string linkUrl) => AddUrl(linkUrl);
    public PageResult<PriceFilter> GetPriceFilterPageList(PriceFilterQuery query) => GetPageList(query, query.Url);
    public string DelPriceFilter(int?[] ids) => DelUrls(ids);
    public async Task<string> BatchUploadPriceFilter() => BatchUploadUrl();
}
