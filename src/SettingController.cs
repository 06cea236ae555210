/*
 * Reads and writes the system setting through SettingService under api/Setting. GetSetting returns
 * a SettingDto and SaveSetting takes the same type back, so a client can load, edit and post one
 * object.
 */
using Valrelio.Entity.Dtos.OutputDtos;

namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 系统设置相关接口控制器
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class SettingController : WebApiBaseController<SettingService>
{
    /// <summary>
    /// 获取已启用的语言列表
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("GetLanguageList")]
    [OptSignature(OptName = "获取语言列表")]
    public List<LanguageModel> GetLanguageList()
    {
        // Returns the service's LanguageModel list without filtering it here.
        return Service.GetLanguageList();
    }

    /// <summary>
    /// 获取系统设置
    /// </summary>
    /// <returns></returns>
    [HttpGet]
    [Route("GetSetting")]
    [OptSignature(OptName = "获取系统设置")]
    public SettingDto GetSetting()
    {
        return Service.GetSetting();
    }

    /// <summary>
    /// 保存系统设置
    /// </summary>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveSetting")]
    [OptSignature(OptName = "保存系统设置")]
    public string SaveSetting(SettingDto model)
    {
        return Service.SaveSetting(model);
    }
}
