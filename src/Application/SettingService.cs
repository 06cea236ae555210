/*
 * Keeps the system settings as one JSON value in the Config row with code SystemSetting, read and
 * written as a whole.
 */
using Newtonsoft.Json;

namespace Valrelio.Application;

/// <summary>系统设置，存为代码 SystemSetting 的配置</summary>
public class SettingService : BaseService
{
    const string Code = "SystemSetting";

    public List<LanguageModel> GetLanguageList() => GetSetting().Languages.Where(l => l.Enabled).ToList();

    /// <summary>
    /// A missing row gives "", which deserializes to null, and a null result falls back to a new
    /// SettingDto.
    /// </summary>
    public SettingDto GetSetting() => JsonConvert.DeserializeObject<SettingDto>(Db.Set<Config>().FirstOrDefault(c => c.ConfigCode == Code)?.Value ?? "") ?? new SettingDto();

    public string SaveSetting(SettingDto model)
    {
        // Reuses the existing row so there is only one config for this code; otherwise a new row
        // is made.
        var config = Db.Set<Config>().FirstOrDefault(c => c.ConfigCode == Code) ?? new Config { ConfigCode = Code, ConfigName = "系统设置" };
        config.Value = JsonConvert.SerializeObject(model);
        Save(config);
        return "";
    }
}
