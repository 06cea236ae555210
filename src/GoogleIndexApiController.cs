using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// GooleApi索引推送控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class GoogleIndexApiController : WebApiBaseController<GoogleIndexApiService>
    {
        #region Url
        /// <summary>
        /// 获取Url列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetPageList")]
        [OptSignature(OptName = "获取Url列表")]
        public PageResult<GoogleIndexApiUrl> GetPageList([FromQuery] GoogleIndexApiUrlQeury query)
            => Service.GetPageList(query);

        /// <summary>
        /// 保存Url
        /// </summary>
        /// <returns></returns>
        [HttpPost("SaveUrl")]
        [OptSignature(OptName = "保存Url")]
        public int? SaveUrl(string url)
            => Service.SaveUrl(url);

        /// <summary>
        /// 删除URL
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        [HttpDelete("DeleteUrl/{id}")]
        [OptSignature(OptName = "删除URL")]
        public string DeleteUrl(int? id)
            => Service.DeleteUrl(id);

        /// <summary>
        /// 批量上传Url
        /// </summary>
        /// <returns></returns>
        [HttpPost("BatchUploadUrl")]
        [OptSignature(OptName = "批量上传Url")]
        public string BatchUploadUrl()
            => Service.BatchUploadUrl();

        /// <summary>
        /// 批量删除Url
        /// </summary>
        /// <returns></returns>
        [HttpPost("DelUrls")]
        [OptSignature(OptName = "批量删除Url")]
        public string DelUrls(int[] ids)
            => Service.DelUrls(ids);
        #endregion
    }
}
