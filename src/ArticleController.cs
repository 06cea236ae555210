/*
 * Serves the admin API for articles under api/Article: paged lists and details, saving and
 * copying, linked products, FAQ entries, product columns, authors and URLs, tags, comments, and
 * generated article configuration files. The class-level [Authorize] means every action needs an
 * authenticated caller. Each action forwards its bound arguments unchanged to the inherited
 * ArticleService and returns that result, and none keeps state of its own. Under [ApiController],
 * complex parameters such as the DTOs are read from the JSON body, while simple ones like
 * articleID come from the route or the query string.
 */
using Valrelio.Application;
using Aliyun.OSS;
using Valrelio.Domain;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.Models;
using TALVARIO.DB;
using TALVARIO.Util;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Hosting;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ArticleController : WebApiBaseController<ArticleService>
    {
        /// <summary>
        /// 获取文章列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet, Route("GetArticleList"), OptSignature(OptName = "获取文章分页列表")]
        public PageResult<Article> GetArticleList([FromQuery] ArticleQuery query)
        {
            // The action is named GetArticleList but pages through GetArticlePageList. [FromQuery]
            // fills each query property from the query-string key that matches its name.
            return Service.GetArticlePageList(query);
        }

        [HttpGet, Route("GetArticle"), OptSignature(OptName = "获取文章详情")]
        public async Task<ArticleEx> GetArticle(Guid? articleID)
        {
            // The service lookup is awaited, so the request thread is released while it runs. If
            // articleID is absent from the query string, the service receives null.
            return await Service.GetArticle(articleID);
        }

        [HttpPost, Route("SaveArticle"), OptSignature(OptName = "保存文章")]
        public Guid? SaveArticle(ArticleDto model)
        {
            return Service.SaveArticle(model);
        }

        /// <summary>
        /// The [action] token makes the path api/Article/UploadHandPickArticles. The method binds
        /// no parameters, so nothing from the request reaches the service through its arguments.
        /// </summary>
        [HttpPost("[action]"), OptSignature(OptName = "批量上传精选文章")]

        public string UploadHandPickArticles()
        {
            return Service.UploadHandPickArticles();
        }

        /// <summary>
        /// The route template has no placeholder for articleID, so [ApiController] binds it from
        /// the query string, as in POST api/Article/CopyArticle?articleID= followed by the
        /// article's GUID.
        /// </summary>
        [HttpPost, Route("CopyArticle"), OptSignature(OptName = "复制文章")]
        public string CopyArticle(Guid? articleID)
        {
            return Service.CopyArticle(articleID);
        }
        [HttpPost, Route("SetArticleProduct"), OptSignature(OptName = "设置文章产品")]
        public string SetArticleProduct(ArticleProductInputDto result)
        {
            return Service.SetArticleProduct(result);
        }

        [HttpPost, Route("SaveArticleFAQ"), OptSignature(OptName = "保存文章问答信息")]
        public string SaveArticleFAQ(ArticleFAQ dto)
        {
            return Service.SaveArticleFAQ(dto);
        }

        [HttpDelete, Route("DeleteArticleFAQ/{id}"), OptSignature(OptName = "删除文章问答信息")]

        public string DeleteArticleFAQ(int? id)
        {
            return Service.DeleteArticleFAQ(id);
        }

        [HttpPost, Route("SaveProductColumn"), OptSignature(OptName = "保存专题产品栏目")]
        public string SaveProductColumn(ProductColumnInputDto dto)
        {
            return Service.SaveProductColumn(dto);
        }

        [HttpDelete,Route("DeleteProductColumn/{id}"),OptSignature(OptName ="删除专题产品栏目")]
        public string DeleteProductColumn(int? id)
        {
            return Service.DeleteProductColumn(id);
        }
       
        [HttpDelete, Route("DeleteArticle/{articleID}")]
        [OptSignature(OptName = "删除文章")]

        public string DeleteArticle(Guid? articleID)
        {
            return Service.DeleteArticle(articleID);
        }
        /// <summary>
        /// Unlike the other delete actions here, id is a non-nullable int. The route segment must
        /// parse as an integer, or binding fails and [ApiController] answers 400 before the service
        /// runs.
        /// </summary>
        [HttpDelete,Route("DeleteArticleProduct/{id}"), OptSignature(OptName = "删除文章关联产品")]
        public string DeleteArticleProduct(int id)
        {
            return Service.DeleteArticleProduct(id);
        }

        [HttpPost,Route("RemoveArticleAuthor/{articleID}"),OptSignature(OptName = "移除文章写手")]
        public string RemoveArticleAuthor(Guid? articleID)
        {
            return Service.RemoveArticleAuthor(articleID);
        }

        /// <summary>
        /// The route template has no placeholder for articleID, so it is read from the query
        /// string.
        /// </summary>
        [HttpPost, Route("RemoveArticleAllUrl")]
        public string RemoveArticleAllUrl(Guid? articleID)
        {
            return Service.RemoveArticleAllUrl(articleID);
        }

        #region 文章标签

        [HttpGet,Route("GetArticleTagList"), OptSignature(OptName = "获取文章标签列表")]
        public List<ArticleTag> GetArticleTagList()
        {
            return Service.GetArticleTagList();
        }
        #endregion

        #region Comments评论

        [HttpGet, Route("GetArticleCommentsPageList"), OptSignature(OptName = "获取文章评论分页列表")]
        public PageResult<ArticleComments> GetArticleCommentsPageList([FromQuery] ArticleCommentsQuery query)
        {
            return Service.GetArticleCommentsPageList(query);
        }

        [HttpGet, Route("GetArticleCommentsDetail"), OptSignature(OptName = "获取文章评论详情")]
        public ArticleComments GetArticleCommentsDetail(int? articleCommentsID)
        {
            return Service.GetArticleCommentsDetail(articleCommentsID);
        }

        [HttpPost, Route("SaveArticleComments"), OptSignature(OptName = "保存文章评论")]
        public string SaveArticleComments(ArticleComments model)
        {
            return Service.SaveArticleComments(model);
        }

        [HttpDelete, Route("DelArticleComments/{id}"), OptSignature(OptName = "删除文章评论")]
        public string DelArticleComments(int id)
        {
            return Service.DelArticleComments(id);
        }
        #endregion

        [HttpPost,Route("GenerateArticleXml"), OptSignature(OptName = "生成文章配置文件")]
        public async Task<string> GenerateArticleXml() {
            return await Service.GenerateArticleXml();
        }

        /// <summary>
        /// This action is reached by POST despite its Get prefix, so a GET request will not match
        /// it.
        /// </summary>
        [HttpPost, Route("GetArticleXmlList"), OptSignature(OptName = "获取文章配置文件列表")]
        public async Task<List<ArticleXmlFile>> GetArticleXmlList()
        {
            return await Service.GetArticleXmlList();
        }

        /// <summary>
        /// id comes from the query string, and the service receives null when it is absent.
        /// </summary>
        [HttpPost, Route("DelArticleXml"), OptSignature(OptName = "删除文章配置文件")]
        public async Task<string> DelArticleXml(int? id)
        {
            return await Service.DelArticleXml(id);
        }
    }
}
