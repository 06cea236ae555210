using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.Dtos;

namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 销售提醒控制器
/// </summary>
[Route("api/[controller]/[action]")]
[ApiController]
[Authorize]
public class SalesController : WebApiBaseController<SalesService>
{
    /// <summary>
    /// 保存提醒
    /// </summary>
    /// <param name="dto"></param>
    /// <returns></returns>
    [HttpPost]
    public async Task<string> SaveNotice(SaveNoticeDto dto)
    {
        // The controller route includes [action], so each method name is its URL segment and
        // renaming a method changes the endpoint.
        return await Service.SaveNotice(dto);
    }

    /// <summary>
    /// 提醒记录
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    public async Task<PageResult<SalesNoticeLog>> GetNoticeLog(
        [FromQuery] GetNoticeLogPageList query)
    {
        return await Service.GetNoticeLog(query);
    }

    /// <summary>
    /// 提醒列表
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    public async Task<PageResult<SalesNotice>> GetNoticePageList(
        [FromQuery] GetNoticePageList query)
    {
        return await Service.GetNoticePageList(query);
    }

    /// <summary>
    /// 删除提醒记录
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    [HttpDelete]
    public async Task<string> DeleteNotice(int id)
    {
        // Notice ids are int, unlike the Guid ids used elsewhere; the result message comes from
        // the service.
        return await Service.DeleteNotice(id);
    }
}
