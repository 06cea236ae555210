/*
 * Fills and inspects the Redis reference-data cache. DataSets maps each cache key to a loader, and
 * Write serialises each loader's result as JSON under its key. ForceCache rewrites every set and
 * DemandCache only the missing keys, while the list and delete methods work on whatever keys
 * Redis.CacheKeys returns.
 */
using TALVARIO.Util;

namespace Valrelio.Application;

/// <summary>缓存服务：把参考数据（字典明细、配置、国家、汇率、语言）写入 Redis 的 Cache: 键下</summary>
public class CacheService : BaseService
{
    public RedisService Redis { get; set; }
    public SettingService SettingService { get; set; }

    /// <summary>
    /// A new dictionary is built on each access, and a loader runs only when Write invokes it, so
    /// DemandCache queries the database only for missing keys.
    /// </summary>
    Dictionary<string, Func<object>> DataSets => new()
    {
        [RedisService.CachePrefix + "Dict"] = () => Db.Set<DictLine>().OrderBy(l => l.DictCode).ThenBy(l => l.Sort).ToList(),
        [RedisService.CachePrefix + "Config"] = () => Db.Set<Config>().ToList(),
        [RedisService.CachePrefix + "Region"] = () => Db.Set<Region>().OrderBy(r => r.Sort).ToList(),
        [RedisService.CachePrefix + "ExchangeRate"] = () => Db.Set<ExchangeRate>().ToList(),
        [RedisService.CachePrefix + "Language"] = () => SettingService.GetLanguageList(),
    };

    public List<CacheOutputDto> GetCacheList() => Redis.CacheKeys().OrderBy(k => k).Select(GetCacheByKey).ToList();

    public CacheOutputDto GetCacheByKey(string key)
    {
        var value = Redis.Database.StringGetWithExpiry(key);
        // A key with no value gives null. Expiry is the remaining TTL added to the current time,
        // and null for keys without one.
        return value.Value.IsNull ? null : new CacheOutputDto { Key = key, Value = value.Value, Expiry = value.Expiry == null ? null : DateTime.Now + value.Expiry };
    }

    public string DelCacheByKeys(string[] keys)
    {
        Redis.Database.KeyDelete(keys.Select(k => (StackExchange.Redis.RedisKey)k).ToArray());
        return "";
    }

    public string RemoveAllCache() => DelCacheByKeys(Redis.CacheKeys().ToArray());

    /// <summary>立即重写所有缓存数据</summary>
    public string ForceCache() => Write(DataSets);

    /// <summary>只写入缺失的缓存数据</summary>
    public string DemandCache() => Write(DataSets.Where(d => !Redis.Database.KeyExists(d.Key)));

    string Write(IEnumerable<KeyValuePair<string, Func<object>>> dataSets)
    {
        // StringSet is called without an expiry, so the written entries do not time out.
        foreach (var (key, load) in dataSets) Redis.Database.StringSet(key, load().ToJsonString());
        return "";
    }
}
