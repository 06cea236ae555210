/*
 * Manages recommended columns and the products linked to them, all through ModuleService. Columns
 * are keyed by an int moduleId. AddModule returns the service's int result, UpdateModule takes the
 * id from the path and the fields from a ModuleInputDto body, and DeleteModule returns nothing.
 * Linked products are listed by a paged query and are added or removed with a
 * ModuleProductInputDto posted in the body. Both of those use POST, so removal does not use the
 * DELETE verb the other delete actions use.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 推荐专栏控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ModuleController : WebApiBaseController<ModuleService>
    {
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetList")]
        [OptSignature(OptName = "获取热推专栏列表")]
        public PageResult<Module> GetModulePageList([FromQuery] ModuleQuery param)
        {
            // The action is named GetModulePageList but is routed as api/Module/GetList, so
            // clients must call the route name. ModuleQuery binds from the query string.
            return Service.GetModulePageList(param);
        }

        /// <summary>
        /// 获取实体数据
        /// </summary>
        /// <param name="moduleId"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetModule")]
        [OptSignature(OptName = "查看热推专栏详情")]
        public ModuleEx GetModule(int moduleId)
        {
            // moduleId binds from the query string, and the result is a ModuleEx, not the plain
            // Module that the list returns.
            return Service.GetModule(moduleId);
        }

        /// <summary>
        /// 添加推荐专栏
        /// </summary>
        /// <param name="dto">推荐专栏输入模型</param>
        /// <returns></returns>
        [HttpPost]
        [Route("AddModule")]
        [OptSignature(OptName = "新增热推专栏")]
        public int AddModule([FromBody]ModuleInputDto dto) => Service.AddModule(dto);

        /// <summary>
        /// 更新推荐专栏
        /// </summary>
        /// <param name="dto">推荐专栏输入模型</param>
        /// <returns></returns>
        [HttpPut]
        [Route("UpdateModule/{moduleId}")]
        [OptSignature(OptName = "更新热推专栏")]
        public int UpdateModule(int moduleId, [FromBody]ModuleInputDto dto) => Service.UpdateModule(moduleId, dto);

        /// <summary>
        /// 删除推荐专栏
        /// </summary>
        /// <param name="moduleId">专栏Id</param>
        [HttpDelete]
        [Route("DeleteModule/{moduleId}")]
        [OptSignature(OptName = "删除热推专栏")]
        public void DeleteModule(int moduleId) => Service.DeleteModule(moduleId);

        /// <summary>
        /// 获取热推专栏产品分页列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetModuleProductPageList")]
        [OptSignature(OptName = "获取推荐专栏关联的产品")]
        public PageResult<ModuleProductEx> GetModuleProductPageList([FromQuery] ModuleProductQuery query) => Service.GetModuleProductPageList(query);

        /// <summary>
        /// 添加关联商品
        /// </summary>
        /// <param name="dto">推荐专栏产品输入模型</param>
        [HttpPost]
        [Route("AddModuleProduct")]
        [OptSignature(OptName = "新增关联商品")]
        public void AddModuleProduct([FromBody]ModuleProductInputDto dto) => Service.AddModuleProduct(dto);

        /// <summary>
        /// 删除关联商品
        /// </summary>
        /// <param name="dto">推荐专栏产品输入模型</param>
        [HttpPost]
        [Route("DelModuleProduct")]
        [OptSignature(OptName = "新增关联商品")]
        public void DelModuleProduct([FromBody] ModuleProductInputDto dto) => Service.DelModuleProduct(dto);
    }
}
