/*
 * Serves the crawler admin API under api/Crawler to authenticated callers only, as set by the
 * class-level [Authorize]. Every action binds its input, passes it to the CrawlerService exposed
 * by the base controller's Service property, and returns the service's result unchanged as the
 * response. The actions cover crawler records, the IP blacklist and its nginx export, the access
 * record, identify, statistics and IP segment listings, and the IP+user-agent and user-agent
 * libraries. The controller declares no fields, so nothing is shared between calls here.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALVARIO.DB;
using System;
using System.Collections.Generic;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 爬虫控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CrawlerController : WebApiBaseController<CrawlerService>
    {
        /// <summary>
        /// 获取爬虫分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetPageList")]
        [OptSignature(OptName = "获取爬虫分页列表")]
        public PageResult<Crawler> GetPageList([FromQuery] CrawlerQuery query)
        {
            // Query-string values bind into CrawlerQuery through [FromQuery]; paging and filtering
            // happen in the service.
            return Service.GetPageList(query);
        }
        /// <summary>
        /// 获取爬虫详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCrawler")]
        [OptSignature(OptName = "获取爬虫详情")]
        public Crawler GetCrawler(Guid? id)
        {
            // id is not in the route template, so it is read from the query string; if it is
            // missing it reaches the service as null.
            return Service.GetCrawler(id);
        }

        /// <summary>
        /// 保存爬虫信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveCrawler/{id?}")]
        [OptSignature(OptName = "保存爬虫信息")]
        public Guid? SaveCrawler(Guid? id, CrawlerInputDto model)
        {
            // The {id?} segment is optional: POST SaveCrawler passes null, POST SaveCrawler/{guid}
            // passes that Guid, and model is read from the request body.
            return Service.SaveCrawler(id, model);
        }

        /// <summary>
        /// 删除爬虫
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteCrawler/{id}")]
        [OptSignature(OptName = "删除爬虫")]
        public string DeleteCrawler(Guid? id)
        {
            // This shares its C# name with the batch overload below; they never clash because
            // their verbs and routes differ (DELETE DeleteCrawler/{id} and POST
            // BatchDeleteCrawler).
            return Service.DeleteCrawler(id);
        }

        /// <summary>
        /// 批量删除爬虫
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("BatchDeleteCrawler")]
        [OptSignature(OptName = "批量删除爬虫")]
        public string DeleteCrawler(Guid?[] ids)
        {
            // Despite the method name, this serves POST BatchDeleteCrawler and hands the whole ids
            // array to the service's batch delete.
            return Service.BatchDeleteCrawler(ids);
        }

        /// <summary>
        /// 获取IP黑名单
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetBlackIPList")]
        [OptSignature(OptName = "获取IP黑名单")]
        public List<string> GetBlackIPList()
        {
            return Service.GetBlackIPList();
        }

        /// <summary>
        /// 生成nginx黑名单配置，直接添加到nginx使用
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GenerateNginxBlackIPsConfig")]
        [OptSignature(OptName = "根据IP黑名单生成nginx黑名单")]
        public string GenerateNginxBlackIPsConfig()
        {
            // This takes no parameters, so the text depends only on what the service reads at call
            // time.
            return Service.GenerateNginxBlackIPsConfig();
        }

        /// <summary>
        /// 批量屏蔽IP
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("BatchImportBlackIPList")]
        [OptSignature(OptName = "批量屏蔽IP")]
        public string BatchImportBlackIPList()
        {
            // No parameters are bound here, so the service alone decides which IPs get blocked.
            return Service.BatchImportBlackIPList();
        }

        /// <summary>
        /// 访问记录
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetAccessRecordPageList")]
        [OptSignature(OptName = "获取访问记录分页列表")]
        public PageResult<AccessRecordOutputDto> GetAccessRecordPageList([FromQuery] AccessRecordQuery query)
        {
            // The service's GetPageList is overloaded, and C# overload resolution picks the
            // variant from the query's class. Here AccessRecordQuery selects the access-record
            // listing.
            return Service.GetPageList(query);
        }


        /// <summary>
        /// 访问验证
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetAccessIdentifyPageList")]
        [OptSignature(OptName = "获取访问验证分页列表")]
        public PageResult<AccessIdentifyOutputDto> GetAccessIdentifyPageList([FromQuery] AccessIdentifyQuery query)
        {
            // The same overloaded GetPageList, selected this time by AccessIdentifyQuery.
            return Service.GetPageList(query);
        }

        /// <summary>
        /// 获取访问统计分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetAccessStatisticsPageList")]
        [OptSignature(OptName = "获取访问统计分页列表")]
        public PageResult<AccessStatisticsOutputDto> GetAccessStatisticsPageList([FromQuery] AccessStatisticsQuery query)
        {
            // AccessStatisticsQuery selects the overload, so changing that parameter's type
            // changes which service method this line calls.
            return Service.GetPageList(query);
        }


        /// <summary>
        /// 获取IP段统计分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetIPSegmentStatisticsPageList")]
        [OptSignature(OptName = "获取IP段统计分页列表")]
        public PageResult<IPSegmentStatistics> GetIPSegmentStatisticsPageList([FromQuery] IPSegmentStatisticsQuery query)
        {
            // IPSegmentStatisticsQuery selects the overload; this listing returns
            // IPSegmentStatistics entities rather than an output DTO.
            return Service.GetPageList(query);
        }

        /// <summary>
        /// 加入黑名单或白名单
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SetCrawlerType")]
        [OptSignature(OptName = "设置黑白名单或者删除")]
        public string SetCrawlerType(CrawlerInputDto dto)
        {
            // This reuses SaveCrawler's CrawlerInputDto, read from the body; the outcome
            // (blacklist, whitelist or delete) is left to the service.
            return Service.SetCrawlerType(dto);
        }

        /// <summary>
        /// 删除访问效验记录
        /// </summary>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteAccessIdentify/{ip}")]
        [OptSignature(OptName = "删除访问效验记录")]
        public string DeleteAccessIdentify(string ip)
        {
            // The IP is a single route segment, so a dotted IPv4 value matches but a value
            // containing a slash would not.
            return Service.DeleteAccessIdentify(ip);
        }



        /// <summary>
        /// 删除访问效验记录[批量删除]
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        [Route("BatchDeleteAccessIdentify")]
        [OptSignature(OptName = "批量删除访问效验记录")]
        public string BatchDeleteAccessIdentify(string[] ips)
        {
            // This is the batch form of DeleteAccessIdentify, and the ips array goes to the
            // service as received.
            return Service.BatchDeleteAccessIdentify(ips);
        }

        /// <summary>
        /// 获取IP+用户标识库分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetIPUALibList")]
        [OptSignature(OptName = "获取IP+用户标识库列表")]
        public PageResult<IPUALib> GetIPUALibList([FromQuery] IPUALibQuery query)
        {
            return Service.GetIPUALibList(query);
        }

        /// <summary>
        /// 获取IP+用户标识库详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetIPUALib")]
        [OptSignature(OptName = "获取IP+用户标识库详情")]
        public IPUALib GetIPUALib(Guid? id)
        {
            // id is read from the query string and is null when omitted.
            return Service.GetIPUALib(id);
        }

        /// <summary>
        /// 保存IP+用户标识库详情
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveIPUALib")]
        [OptSignature(OptName = "保存IP+用户标识库详情")]
        public Guid? SaveIPUALib(IPUALib model)
        {
            // This binds the IPUALib entity itself from the body rather than an input DTO, so any
            // settable property the client sends lands on it.
            return Service.SaveIPUALib(model);
        }

        /// <summary>
        /// 删除IP+用户标识
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteIPUALib/{id}")]
        [OptSignature(OptName = "删除获取IP+用户标识")]
        public string DeleteIPUALib(Guid? id)
        {
            // The route requires an id; a segment that is not a Guid fails binding and
            // [ApiController] answers 400 before this call.
            return Service.DeleteIPUALib(id);
        }


        /// <summary>
        /// 获取用户标识库分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetUserAgentList")]
        [OptSignature(OptName = "获取用户标识库列表")]
        public PageResult<UserAgent> GetUserAgentList([FromQuery] UserAgentQuery query)
        {
            return Service.GetUserAgentList(query);
        }

        /// <summary>
        /// 获取用户标识库详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetUserAgent")]
        [OptSignature(OptName = "获取用户标识库详情")]
        public UserAgent GetUserAgent(Guid? id)
        {
            // This follows the same pattern as GetIPUALib, with a nullable id taken from the query
            // string.
            return Service.GetUserAgent(id);
        }

        /// <summary>
        /// 保存用户标识库详情
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveUserAgent")]
        [OptSignature(OptName = "保存用户标识库详情")]
        public string SaveUserAgent(UserAgent model)
        {
            // Unlike SaveIPUALib, which returns a Guid?, this returns the service's string
            // message.
            return Service.SaveUserAgent(model);
        }

        /// <summary>
        /// 删除用户标识
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteUserAgent/{id}")]
        [OptSignature(OptName = "删除用户标识")]
        public string DeleteUserAgent(Guid? id)
        {
            // The string the service returns is the whole response.
            return Service.DeleteUserAgent(id);
        }

    }
}
