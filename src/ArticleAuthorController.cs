/*
 * Exposes article author records to authenticated admin clients under api/ArticleAuthor, with
 * list, paged list, detail, save and delete endpoints. Each action hands its bound arguments
 * unchanged to the inherited Service, an ArticleAuthorService, and returns that result as the
 * response.
 */
using Valrelio.Domain;
using TALVARIO.DB;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Entity.Models;
using Valrelio.Entity;
using Valrelio.Domain.IService;
using Valrelio.Application;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ArticleAuthorController : Application.Controller.WebApiBaseController<ArticleAuthorService>
    {
        [HttpGet,Route("GetArticleAuthoreList")]

        public List<ArticleAuthor> GetArticleAuthoreList() {
            return Service.GetArticleAuthoreList();
        }

        [HttpGet, Route("GetArticleAuthorePageList"), OptSignature(OptName = "获取文章写手分页列表")]
        public PageResult<ArticleAuthor> GetArticleAuthorePageList([FromQuery] ArticleAuthorQuery query) {
            return Service.GetArticleAuthorePageList(query);
        }

        [HttpGet, Route("GetArticleAuthore"), OptSignature(OptName = "获取文章写手详情")]
        public ArticleAuthor GetArticleAuthore(Guid? id) {
            return Service.GetArticleAuthore(id);
        }

        /// <summary>
        /// The id segment is optional, so both SaveArticleAuthore and SaveArticleAuthore/{guid}
        /// reach this action. Without the segment, id is null, and the body-bound model goes to the
        /// service along with that null.
        /// </summary>
        [HttpPost, Route("SaveArticleAuthore/{id?}"), OptSignature(OptName = "保存爬虫信息")]
        public string SaveArticleAuthore(Guid? id, ArticleAuthoreInputDto model) {
            return Service.SaveArticleAuthore(id, model);
        }

        [HttpDelete, Route("DeleteArticleAuthore/{id}"), OptSignature(OptName = "删除文章写手")]
        public string DeleteArticleAuthore(Guid? id) {
            return Service.DeleteArticleAuthore(id);
        }

    }
}
