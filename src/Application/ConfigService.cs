/*
 * Keeps configuration rows whose Value holds a JSON object of string pairs, and returns them
 * either raw or as ConfigEx with that JSON parsed into Map. Reads parse through ToConfigEx, and
 * SaveConfigMap writes Map back into Value as JSON.
 */
using Newtonsoft.Json;

namespace Valrelio.Application;

/// <summary>配置服务</summary>
public class ConfigService : BaseService
{
    public PageResult<Config> GetList(ConfigQuery query) =>
        Db.Set<Config>().Where(c => string.IsNullOrEmpty(query.ConfigCode) || c.ConfigCode.Contains(query.ConfigCode)).OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public Config GetConfig(Guid? configID) => Get<Config>(configID);
    public Guid? SaveConfig(Config model) => (Guid)Save(model);
    public string DeleteConfig(Guid? configID) => Delete<Config>(configID);

    public ConfigEx GetConfigMap(Guid? configID) => ToConfigEx(Get<Config>(configID));
    public ConfigEx GetConfigMap(string configCode) => ToConfigEx(Db.Set<Config>().FirstOrDefault(c => c.ConfigCode == configCode));

    /// <summary>
    /// A null Value is parsed as an empty string, which Json.NET turns into null, so Map falls back
    /// to an empty dictionary; a missing row gives null rather than an empty ConfigEx.
    /// </summary>
    static ConfigEx ToConfigEx(Config config) =>
        config == null ? null : Map(config, new ConfigEx { Map = JsonConvert.DeserializeObject<Dictionary<string, string>>(config.Value ?? "") ?? new() });

    /// <summary>保存配置，键值表存入 Value</summary>
    public string SaveConfigMap(ConfigEx model)
    {
        var config = Map(model, Get<Config>(model.ID) ?? new Config());
        // Set after mapping, so the stored Value always comes from model.Map and not from any
        // Value the model carried.
        config.Value = JsonConvert.SerializeObject(model.Map);
        Save(config);
        return "";
    }
}
