/*
 * Offers one paged sitemap query at api/SiteMap/GetSiteMapPage, binding SiteMapQueryParam from the
 * query string and wrapping the awaited page in ActionResult through its implicit conversion.
 */
using Valrelio.Entity.Dtos.OutputDtos;

namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 站点地图设置
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class SiteMapController : WebApiBaseController<SiteMapService>
{
    /// <summary>
    /// 分页获取站点地图
    /// </summary>
    /// <returns></returns>
    [HttpGet("[action]")]
    [OptSignature(OptName = "分页获取站点地图")]
    public async Task<ActionResult<PageResult<SiteMapDto>>> GetSiteMapPage(
        [FromQuery]
        SiteMapQueryParam param)
    {
        return await Service.GetSiteMapPage(param);
    }
}
