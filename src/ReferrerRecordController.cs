/*
 * Provides the authenticated api/ReferrerRecord endpoints. They page through referrer records and
 * advertising referrer records, fetch detail rows and trigger CompleReferrerRecord. Each action
 * calls the same-named ReferrerRecordService method on Service and returns its result
 * synchronously.
 */
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using Valrelio.Entity;
using RAZR.DB;
using RAZR.Controller;
using Valrelio.Application;
using Valrelio.Application.Controller;
using Microsoft.AspNetCore.Authorization;
using RAZR.Controller.Response;
using System;
using Valrelio.Domain.IService;
using RAZR.Util;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ReferrerRecordController : WebApiBaseController<ReferrerRecordService>
    {
        #region 流量来源记录
        /// <summary>
        /// 获取流量来源分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetReferrerRecordPageList")]
        [OptSignature(OptName = "获取流量来源分页列表")]
        public PageResult<ReferrerRecord> GetReferrerRecordPageList([FromQuery] ReferrerRecordQuery query)
        {
            return Service.GetReferrerRecordPageList(query);
        }

        /// <summary>
        /// 分页获取广告流量来源
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "分页获取广告流量来源")]
        public PageResult<AdvertiseReferrerRecordDto> GetAdvertiseReferrerRecordPage([FromQuery] AdvertiseReferrerRecordQuery query)
        {
            // The route is api/ReferrerRecord/GetAdvertiseReferrerRecordPage, taken from the
            // method name through [action].
            return Service.GetAdvertiseReferrerRecordPage(query);
        }

        /// <summary>
        /// 根据流量来源状态跟单据id获取详情
        /// </summary>
        /// <param name="id"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        [HttpGet, Route("GetReferrerRecordDetail")]
        [OptSignature(OptName = "根据流量来源状态跟单据id获取详情")]
        public List<ReferrerRecordDetai> GetReferrerRecordDetail(Guid? id, int type)
        {
            // type is a non-nullable int, so if it is left out of the query string it binds as 0,
            // while a missing id becomes null.
            return Service.GetReferrerRecordDetail(id, type);
        }

        /// <summary>
        /// This is a POST with no parameters and, unlike the other actions here, no OptSignature
        /// attribute.
        /// </summary>
        [HttpPost, Route("CompleReferrerRecord")]
        public string CompleReferrerRecord()
        {
            return Service.CompleReferrerRecord();
        }
        #endregion
    }
}
