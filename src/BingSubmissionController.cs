/*
 * Manages the URLs kept for Bing submission through BingSubmissionService, under
 * api/BingSubmission for authenticated callers. It lists them page by page, saves a single URL,
 * uploads a batch, and deletes either one by id or several by an array of ids. Each action passes
 * its input to the service untouched.
 */
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.Models;
using TALVARIO.DB;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class BingSubmissionController : WebApiBaseController<BingSubmissionService>
    {
        [HttpGet, Route("GetPageList"), OptSignature(OptName = "获取Bing-Url列表")]
        public PageResult<BingSubmission> GetPageList([FromQuery]BingSubmissionQeury query) {
            return Service.GetPageList(query);
        }

        /// <summary>
        /// url is a simple string, so it is read from the query string, not the body. The service's
        /// nullable int result is returned as is.
        /// </summary>
        [HttpPost, Route("SaveUrl"), OptSignature(OptName = "保存Bing-Url")]
        public int? SaveUrl(string url)
        {
            return Service.SaveUrl(url);
        }
        [HttpDelete,Route("DeleteUrl/{id}"), OptSignature(OptName = "删除Bing-URL")]
        public string DeleteUrl(int? id)
        {
            return Service.DeleteUrl(id);
        }

        [HttpPost, Route("BatchUploadUrl"), OptSignature(OptName = "批量上传Bing-Url")]
        public string BatchUploadUrl()
        {
            return Service.BatchUploadUrl();
        }
        [HttpPost, Route("DelUrls"), OptSignature(OptName = "批量删除Bing-Url")]
        public string DelUrls(int[] ids)
        {
            return Service.DelUrls(ids);
        }

    }
}
