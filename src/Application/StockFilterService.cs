/*
 * Thin wrappers that expose the shared URL list logic for product links whose stock should not be
 * shown; adding a link that is already stored returns a message.
 */
namespace Valrelio.Application;

/// <summary>不显示库存的产品链接</summary>
public class StockFilterService : UrlListService<StockFilter>
{
    public PageResult<StockFilter> GetStockFilterPageList(StockFilterQuery query) => GetPageList(query, query.Url);
    public async Task<string> AddStockFilter(string linkUrl) => AddUrl(linkUrl);
    public string DelStockFilter(int?[] ids) => DelUrls(ids);
    public async Task<string> BatchUploadStockFilter() => BatchUploadUrl();
}
