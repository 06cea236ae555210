/*
 * Manages keyword records under api/SEOkeyword through paged listing, lookup and save by integer
 * id, and single or batch deletion. Each action is forwarded to SEOkeywordService and its result
 * is returned directly.
 */
namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 关键字维护控制器
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class SEOkeywordController : WebApiBaseController<SEOkeywordService>
{
    /// <summary>
    /// 获取关键字列表
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("GetKeywordList")]
    [OptSignature(OptName = "获取关键字维护列表")]
    public PageResult<SEOkeyword> GetSEOkeywordList([FromQuery] SEOkeywordQuery query)
    {
        // Clients call the route GetKeywordList, not the method name, because the Route attribute
        // sets the path.
        return Service.GetSEOkeywordList(query);
    }

    /// <summary>
    /// 获取关键字明细
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("GetSEOkeyword")]
    [OptSignature(OptName = "查看关键字维护详情")]
    public SEOkeyword GetSEOkeyword(int id)
    {
        return Service.GetSEOkeyword(id);
    }

    /// <summary>
    /// 保存关键字
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveSEOkeyword")]
    [OptSignature(OptName = "保存关键字维护")]
    public int? SaveSEOkeyword(SEOkeyword model)
    {
        // Returns a nullable int from the service, which is the same integer id type used by
        // lookup and delete.
        return Service.SaveSEOkeyword(model);
    }

    /// <summary>
    /// 删除关键字维护
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [HttpDelete]
    [Route("DeleteSEOkeyword/{id}")]
    [OptSignature(OptName = "删除关键字维护")]
    public string DeleteSEOkeyword(int id)
    {
        // The id comes from the path segment, so a non-integer segment fails model binding and
        // gets an automatic 400.
        return Service.DeleteSEOkeyword(id);
    }

    /// <summary>
    /// 批量删除关键字维护
    /// </summary>
    /// <param name="ids"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("BatchDeleteSEOkeyword")]
    [OptSignature(OptName = "批量删关键字维护")]
    public string DeleteSEOkeyword(int[] ids)
    {
        // Reuses the name DeleteSEOkeyword as an overload but is reached by its own POST route,
        // with ids read from a JSON array in the body.
        return Service.BatchDeleteSEOkeyword(ids);
    }
}
