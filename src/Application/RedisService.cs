/*
 * Gives access to Redis through an injected connection. It reads string values by key and lists
 * cache keys, meaning those under the Cache: prefix, across every server.
 */
using StackExchange.Redis;

namespace Valrelio.Application;

/// <summary>程序的 Redis 访问（Redis:Configuration）；缓存项的键以 Cache: 开头，令牌不在其下</summary>
public class RedisService
{
    public const string CachePrefix = "Cache:";

    public IConnectionMultiplexer Connection { get; set; }

    public IDatabase Database => Connection.GetDatabase();

    public string Get(string key) => Database.StringGet(key);

    /// <summary>所有缓存项的键</summary>
    public List<string> CacheKeys() => Connection.GetServers().SelectMany(s => s.Keys(Database.Database, CachePrefix + "*")).Select(k => (string)k).ToList();
}
