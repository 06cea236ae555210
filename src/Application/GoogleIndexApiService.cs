namespace Valrelio.Application;

/// <summary>推送 Google 索引 API 的 URL</summary>
public class GoogleIndexApiService : UrlListService<GoogleIndexApiUrl>
{
    public PageResult<GoogleIndexApiUrl> GetPageList(GoogleIndexApiUrlQeury query) => GetPageList(query, query.Url);
}
