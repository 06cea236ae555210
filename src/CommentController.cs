/*
 * Exposes comment records under api/Comment to signed-in callers. Each action binds its input from
 * the request, passes it unchanged to the inherited CommentService and returns that result with no
 * logic of its own. Every action carries an OptSignature that names the operation.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CommentController : WebApiBaseController<CommentService>
    {
        /// <summary>
        /// [FromQuery] makes each CommentQuery property bind from its own query-string key. Without
        /// it, [ApiController] would expect a request body for this complex type, which a GET
        /// request normally does not have.
        /// </summary>
        [HttpGet]
        [Route("GetList")]
        [OptSignature(OptName = "获取评论分页列表")]
        public PageResult<Comment> GetList([FromQuery] CommentQuery query)
        {
            return Service.GetList(query);
        }

        [HttpGet]
        [Route("GetComment")]
        [OptSignature(OptName = "获取评选详情")]
        public Entity.Comment GetComment(Guid? commentID)
        {
            return Service.GetComment(commentID);
        }

        [HttpPost]
        [Route("SaveComment")]
        [OptSignature(OptName = "保存评论")]
        public Guid? SaveComment(Entity.Comment model)
        {
            return Service.SaveComment(model);
        }

        [HttpDelete]
        [Route("DeleteComment/{commentID}")]
        [OptSignature(OptName = "删除评论")]
        public string DeleteComment(Guid? commentID)
        {
            return Service.DeleteComment(commentID);
        }

        [HttpPost]
        [Route("BatchDeleteComment")]
        [OptSignature(OptName = "批量删除评论")]
        public string BatchDeleteComment(Guid?[] ids)
        {
            return Service.BatchDeleteComment(ids);
        }
    }
}
