/*
 * Exposes department reads and maintenance under api/Dept for authenticated callers, forwarding
 * each call to DeptService and returning its result. Departments are keyed by nullable Guids. Only
 * the save and delete actions carry an OptSignature label; the reads do not.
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
    /// 部门管理
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class DeptController : WebApiBaseController<DeptService>
    {
        /// <summary>
        /// 获取部门树节点
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetTreeList")]
        public List<DeptEx> GetTreeList()
        {
            // The service returns the departments shaped as tree nodes (DeptEx).
            return Service.GetTreeList();
        }

        /// <summary>
        /// 获取部门下拉数据
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetOptionList")]
        public List<DeptOption> GetOptionList()
        {
            // The service returns DeptOption items for drop-down use.
            return Service.GetOptionList();
        }
        /// <summary>
        /// 获取部门列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDeptList")]
        public List<Dept> GetDeptList()
        {
            // This returns the flat list of Dept entities, as opposed to the tree from
            // GetTreeList.
            return Service.GetDeptList();
        }

        /// <summary>
        /// 获取部门详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDept")]
        public Dept GetDept(Guid? id)
        {
            // id is read from the query string and is null when omitted.
            return Service.GetDept(id);
        }

        /// <summary>
        /// 保存部门
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveDept/{id?}")]
        [OptSignature(OptName = "保存部门")]
        public Guid? SaveDept(Guid? id, DeptInputDto model)
        {
            // The optional {id?} segment passes null when it is left off; model is read from the
            // body.
            return Service.SaveDept(id, model);
        }

        /// <summary>
        /// 删除部门
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DelDept/{id}")]
        [OptSignature(OptName = "删除部门")]
        public string DelDept(Guid? id)
        {
            // A non-Guid route segment fails binding and is rejected with 400 before the service
            // is called.
            return Service.DelDept(id);
        }
    }
}
