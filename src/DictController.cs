/*
 * Exposes dictionary lookups and maintenance under api/Dict for authenticated callers, forwarding
 * each call to DictService. Three route names (GetDictLineList, GetDictTextByLanguage,
 * GetComboBoxDictLineListByLanguage) are each served by a GET and a POST overload, told apart by
 * HTTP verb. In each pair the POST takes a collection in the request body. Only the list, detail,
 * save and delete actions carry an OptSignature label.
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
    /// 字典相关
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class DictController : WebApiBaseController<DictService>
    {
        /// <summary>
        /// 获取字典明细
        /// </summary>
        /// <param name="dictCode">字典编码</param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDictLineList")]
        public List<DictLine> GetDictLineList(string dictCode)
        {
            // In the GET form, a single dictCode is read from the query string.
            return Service.GetDictLineList(dictCode);
        }
        /// <summary>
        /// 获取字典明细-[批量查询]
        /// </summary>
        /// <param name="dictCodes">字典编码</param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetDictLineList")]
        public List<DictLine> GetDictLineList(string[] dictCodes)
        {
            // The POST form on the same route sends the whole dictCodes array to the service's
            // array overload in one call.
            return Service.GetDictLineList(dictCodes);
        }

        /// <summary>
        /// 根据字典值，字典编码，语言返回相应显示值
        /// </summary>
        /// <param name="dictValue"></param>
        /// <param name="dictCode"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDictTextByLanguage")]
        public string GetDictTextByLanguage(string dictValue, string dictCode, string language = "")
        {
            // language is optional, and all three values come from the query string.
            return Service.GetDictTextByLanguage(dictValue, dictCode, language);
        }

        /// <summary>
        /// 根据字典值，字典编码，语言返回相应显示值
        /// </summary>
        /// <param name="dictValue"></param>
        /// <param name="dictLineList"></param>
        /// <param name="dictCode"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetDictTextByLanguage")]
        public string GetDictTextByLanguage(string dictValue, List<DictLine> dictLineList, string dictCode = null, string language = "")
        {
            // dictLineList is read from the body, while dictValue and language come from the query
            // string. The service overload called here receives the lines directly.
            return Service.GetDictTextByLanguage(dictValue, dictLineList, language);
        }

        /// <summary>
        /// 获取字典内容，结合languageDict中的语言对应字典修改实时语言
        /// </summary>
        /// <param name="dictCode"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetComboBoxDictLineListByLanguage")]
        public List<DictLine> GetComboBoxDictLineListByLanguage(string dictCode, string language = "")
        {
            // dictCode and language are read from the query string, and language may be left off.
            return Service.GetComboBoxDictLineListByLanguage(dictCode, language);
        }

        /// <summary>
        /// 根据字典内容，languageDict中的语言对应字典修改实时语言
        /// </summary>
        /// <param name="dictCode"></param>
        /// <param name="dictLineList"></param>
        /// <param name="language"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("GetComboBoxDictLineListByLanguage")]
        public List<DictLine> GetComboBoxDictLineListByLanguage(string dictCode, List<DictLine> dictLineList, string language = "")
        {
            // In the POST form, dictLineList comes from the body and is passed to the service
            // together with dictCode and language.
            return Service.GetComboBoxDictLineListByLanguage(dictCode, dictLineList,  language);
        }

        /// <summary>
        /// 获取字典分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetList")]
        [OptSignature(OptName = "获取字典分页列表")]
        public PageResult<Dict> GetList([FromQuery] DictQuery query)
        {
            // DictQuery fields bind from the query string.
            return Service.GetList(query);
        }

        /// <summary>
        /// 获取字典详情
        /// </summary>
        /// <param name="dictID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDict")]
        [OptSignature(OptName = "获取字典详情")]
        public DictEx GetDict(Guid? dictID)
        {
            // dictID is nullable and is null when the query string omits it.
            return Service.GetDict(dictID);
        }

        /// <summary>
        /// 保存字典
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveDict")]
        [OptSignature(OptName = "保存字典")]
        public string SaveDict(DictEx model)
        {
            // The extended DictEx shape is read from the body, and the service's string message is
            // returned.
            return Service.SaveDict(model);
        }

        /// <summary>
        /// 删除字典
        /// </summary>
        /// <param name="dictID"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteDict/{dictID}")]
        [OptSignature(OptName = "删除字典")]
        public string DeleteDict(Guid? dictID)
        {
            // A dictID segment that is not a Guid fails binding and is rejected with 400 before
            // this call.
            return Service.DeleteDict(dictID);
        }

    }
}
