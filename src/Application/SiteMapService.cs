/*
 * Pages through stored site map entries, filtering by URL substring and by exact ChangeFreq when
 * given, newest LastModified first, mapped to SiteMapDto.
 */
namespace Valrelio.Application;

/// <summary>前台生成的站点地图条目</summary>
public class SiteMapService : BaseService
{
    public async Task<PageResult<SiteMapDto>> GetSiteMapPage(SiteMapQueryParam param) =>
        MapPage<SiteMapEntry, SiteMapDto>(Db.Set<SiteMapEntry>().Where(e => (string.IsNullOrEmpty(param.Url) || e.Url.Contains(param.Url)) && (string.IsNullOrEmpty(param.ChangeFreq) || e.ChangeFreq == param.ChangeFreq))
            .OrderByDescending(e => e.LastModified).ToPageResult(param));
}
