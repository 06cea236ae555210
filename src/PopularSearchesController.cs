/*
 * Provides authenticated endpoints at api/PopularSearches to add, page through and delete
 * popular-search entries, each passing its input straight to PopularSearchesService through
 * Service and returning the result unchanged.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using RAZR.DB;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using System.Collections.Generic;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class PopularSearchesController : WebApiBaseController<PopularSearchesService>
    {
        /// <summary>
        /// 添加热门搜索
        /// </summary>
        /// <returns>热门搜索id</returns>
        [HttpPost]
        [Route("AddPopularSearches")]
        [OptSignature(OptName = "添加热门搜索")]
        public string AddPopularSearches(List<PopularSearchIDto> list)
        {
            // The whole list arrives in one JSON body, so several entries reach the service in a
            // single call, and an empty list is passed on as is.
            return Service.AddPopularSearches(list);
        }

        /// <summary>
        /// 获取热门搜索分页列表
        /// </summary>
        /// <returns>热门搜索分页列表</returns>
        [HttpGet]
        [Route("GetPopularSearchesPageList")]
        [OptSignature(OptName = "获取热门搜索列表")]
        public PageResult<PopularSearches> GetPopularSearchesPageList([FromQuery] PopularSearchesQuery query)
        {
            return Service.GetPopularSearchesPageList(query);
        }

        /// <summary>
        /// 删除热门搜索
        /// </summary>
        /// <returns>热门搜索id</returns>
        [HttpPost]
        [Route("DelPopularSearches")]
        [OptSignature(OptName = "删除热门搜索")]
        public string DelPopularSearches(int?[] ids)
        {
            // Deletion is a POST carrying nullable int ids rather than a DELETE with a route id as
            // in the Guid-keyed controllers.
            return Service.DelPopularSearches(ids);
        }
    }
}
