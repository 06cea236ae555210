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
    /// 语言节点控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class LangNodeController : WebApiBaseController<LangNodeService>
    {
        /// <summary>
        /// 获取语言节点分页列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetLangNodeList")]
        [OptSignature(OptName = "获取语言节点分页列表")]
        public PageResult<LangNode> GetLangNodeList([FromQuery] LangNodeQuery query)
            => Service.GetLangNodeList(query);

        /// <summary>
        /// 获取语言节点详情
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetLangNode")]
        [OptSignature(OptName = "获取语言节点详情")]
        public LangNode GetLangNode(Guid? nodeId)
            => Service.GetLangNode(nodeId);

        /// <summary>
        /// 保存语言节点
        /// </summary>
        /// <param name="param">实体</param>
        /// <returns></returns>
        [HttpPost("SaveLangNode")]
        [OptSignature(OptName = "保存语言节点")]
        public Guid? SaveLangNode(LangNode param)
            => Service.SaveLangNode(param);

        /// <summary>
        /// 删除语言节点
        /// </summary>
        /// <param name="nodeid">节点id</param>
        /// <returns></returns>
        [HttpDelete("DelLangNode/{nodeid}")]
        [OptSignature(OptName = "删除语言节点")]
        public string DelLangNode(Guid? nodeid) => Service.DelLangNode(nodeid);
        /// <summary>
        /// 删除语言标签
        /// </summary>
        /// <param name="tagid">标签id</param>
        /// <returns></returns>
        [HttpDelete("DelLangTag/{tagid}")]
        [OptSignature(OptName = "删除语言标签")]
        public string DelLangTag(Guid? tagid) => Service.DelLangTag(tagid);

        /// <summary>
        /// 获取语言标签列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetLangTagList")]
        [OptSignature(OptName = "获取语言标签列表")]
        public List<LangTag> GetLangTagList(Guid? tagID)
            => Service.GetLangTagList(tagID);

        /// <summary>
        /// 保存语言标签
        /// </summary>
        /// <param name="list">标签列表</param>
        /// <returns></returns>
        [HttpPost("SaveLangTag")]
        [OptSignature(OptName = "保存语言标签")]
        public string SaveLangTag(List<LangTag> list)
            => Service.SaveLangTag(list);
    }
}
