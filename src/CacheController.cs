/*
 * Lets authenticated callers inspect and clear cache entries through CacheService under api/Cache.
 * It can list all entries, read one by key, delete a set of keys or everything, and trigger the
 * service's ForceCache and DemandCache operations.
 */
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CacheController : WebApiBaseController<CacheService>
    {
        public CacheService cacheService { get; set; }

        [HttpGet, Route("GetCacheList"), OptSignature(OptName = "获取缓存列表")]
        public List<CacheOutputDto> GetCacheList()
        {
            return Service.GetCacheList();
        }

        /// <summary>
        /// key comes from the query string, and when it is absent the service receives null.
        /// </summary>
        [HttpGet, Route("GetCacheByKey"), OptSignature(OptName = "获取缓存详情")]
        public CacheOutputDto GetCacheByKey(string key)
        {
            return Service.GetCacheByKey(key);
        }

        [HttpPost,Route("DelCacheByKeys"), OptSignature(OptName = "批量清除缓存")]
        public string DelCacheByKeys(string[] keys)
        {
            return Service.DelCacheByKeys(keys); 
        }

        [HttpPost,Route("RemoveAllCache"), OptSignature(OptName = "清除所有缓存")]
        public string RemoveAllCache()
        {
            return Service.RemoveAllCache();
        }

        /// <summary>
        /// ForceCache and DemandCache take no input and return the service's string result
        /// unchanged. What each of them caches is decided inside CacheService.
        /// </summary>
        [HttpPost, Route("ForceCache"), OptSignature(OptName = "强制缓存")]
        public string ForceCache()
        {
            return Service.ForceCache();
        }

        [HttpPost, Route("DemandCache"), OptSignature(OptName = "按需缓存")]
        public string DemandCache()
        {
            return Service.DemandCache();
        }

    }
}
