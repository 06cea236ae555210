/*
 * Exposes endpoints for two related record kinds, TDK configurations and TDK maps. They cover
 * paged lists, details, save, single and batch delete, and four batch uploads. Every action is a
 * direct call into the TDKService from the base controller, so validation and persistence rules
 * sit in that service. Most routes are api/TDK/ plus the method name. The two single deletes take
 * their Guid from a path segment, and GetMainCategoryTDKMapDetail builds its path from the
 * [action] token.
 */
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using System;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{

    /// <summary>
    /// TDK
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class TDKController : Valrelio.Application.Controller.WebApiBaseController<TDKService>
    {
        /// <summary>
        /// 获取爬虫TDK列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route(nameof(GetTDKConfigList))]
        [OptSignature(OptName = "获取TDK列表")]
        public PageResult<Valrelio.Entity.TDKConfig> GetTDKConfigList([FromQuery] Valrelio.Entity.TDKConfigQuery query)
        {
            return this.Service.GetTDKConfigList(query);
        }

        /// <summary>
        /// 查看爬虫TDK详情
        /// </summary>
        /// <param name="TDKID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route(nameof(GetTDKDetail))]
        [OptSignature(OptName = "查看TDK详情")]
        public TDKConfig GetTDKDetail(Guid? TDKID)
        {
            return this.Service.GetTDKDetail(TDKID);
        }

        /// <summary>
        /// 保存TDK
        /// <para>爬虫</para>
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route(nameof(SaveTDKConfig))]
        [OptSignature(OptName = "保存TDK")]
        public string SaveTDKConfig(TDKConfigEx model)
        {
            // The save takes the TDKConfigEx shape from the JSON body, not the plain TDKConfig
            // that the detail action returns.
            return this.Service.SaveTDKConfig(model);
        }

        /// <summary>
        /// 删除TDK
        /// <para>爬虫</para>
        /// </summary>
        /// <param name="TDKID"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteTDKConfing/{TDKID}")]
        [OptSignature(OptName = "删除TDK")]
        public string DeleteTDKConfing(Guid? TDKID)
        {
            // TDKID binds from the {TDKID} route segment because the names match. Renaming only
            // one of them stops the path value from reaching the parameter.
            return this.Service.DeleteTDKConfing(TDKID);
        }

        [HttpGet]
        [Route(nameof(GetTDKMapPageList))]
        [OptSignature(OptName = "获取TDKMap分页列表")]
        public PageResult<TDKMap> GetTDKMapPageList([FromQuery] TDKMapQuery query)
        {
            return this.Service.GetTDKMapPageList(query);
        }

        [HttpGet]
        [Route(nameof(GetTDKMapDetail))]
        [OptSignature(OptName = "查看TDKMap详情")]
        public TDKMap GetTDKMapDetail(Guid? MapID)
        {
            // MapID binds from the query string, and when it is absent the service receives null.
            return this.Service.GetTDKMapDetail(MapID);
        }

        /// <summary>
        /// 获取一级分类TDK详情
        /// </summary>
        /// <param name="tdkCode"></param>
        /// <param name="mainCategoryName"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "获取一级分类TDK详情")]
        public async Task<ActionResult<TDKMap>> GetMainCategoryTDKMapDetail(string tdkCode, string mainCategoryName)
        {
            // If the awaited value is a TDKMap, C# converts it implicitly to ActionResult<TDKMap>,
            // and it is serialized as the response body.
            return await Service.GetMainCategoryTDKMapDetail(tdkCode, mainCategoryName);
        }

        /// <summary>
        /// This action has the same OptName text as SaveTDKConfig, so the two saves cannot be told
        /// apart by that label alone.
        /// </summary>
        [HttpPost]
        [Route(nameof(SaveTDKMap))]
        [OptSignature(OptName = "保存TDK")]
        public string SaveTDKMap(TDKMap model)
        {
            return this.Service.SaveTDKMap(model);
        }

        [HttpDelete]
        [Route("DeleteTDKMap/{MapID}")]
        [OptSignature(OptName = "删除TDKMap")]
        public string DeleteTDKMap(Guid? MapID)
        {
            return this.Service.DeleteTDKMap(MapID);
        }

        /// <summary>
        /// The four batch-upload actions below differ only in which service method they call. Each
        /// takes the target TDKID from the query string and binds no other input.
        /// </summary>
        [HttpPost]
        [Route(nameof(BatchUploadTDKMaps))]
        [OptSignature(OptName = "批量上传TDKMap文件")]
        public string BatchUploadTDKMaps([FromQuery] Guid? TDKID)
        {
            return this.Service.BatchUploadTDKMaps(TDKID);
        }
        
        [HttpPost]
        [Route(nameof(BatchUploadArticleDetailTDKMaps))]
        [OptSignature(OptName = "批量上传文章详情TDKMap文件")]
        public string BatchUploadArticleDetailTDKMaps([FromQuery] Guid? TDKID)
        {
            return this.Service.BatchUploadArticleDetailTDKMaps(TDKID);
        }
        
        [HttpPost]
        [Route(nameof(BatchUploadChildCategoryDetailTDKMaps))]
        [OptSignature(OptName = "批量上传二级分类详情TDKMap文件")]
        public string BatchUploadChildCategoryDetailTDKMaps([FromQuery] Guid? TDKID)
        {
            return this.Service.BatchUploadChildCategoryDetailTDKMaps(TDKID);
        }

        [HttpPost]
        [Route(nameof(BatchUploadMFGDetailTDKMaps))]
        [OptSignature(OptName = "批量上传品牌详情TDKMap文件")]
        public string BatchUploadMFGDetailTDKMaps([FromQuery] Guid? TDKID)
        {
            return this.Service.BatchUploadMFGDetailTDKMaps(TDKID);
        }

        [HttpPost]
        [Route(nameof(BatchDeleteTDKMap))]
        [OptSignature(OptName = "批量删除爬虫")]
        public string BatchDeleteTDKMap(Guid?[] ids)
        {
            // The whole Guid?[] goes to the service in one call, including any null entries the
            // request contains.
            return this.Service.BatchDeleteTDKMap(ids);
        }
    }
}
