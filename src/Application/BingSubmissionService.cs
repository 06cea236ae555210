/*
 * Pages BingSubmission URLs through the UrlListService base, filtering by the query's Url.
 */
namespace Valrelio.Application;

/// <summary>提交 Bing 的 URL</summary>
public class BingSubmissionService : UrlListService<BingSubmission>
{
    public PageResult<BingSubmission> GetPageList(BingSubmissionQeury query) => GetPageList(query, query.Url);
}
