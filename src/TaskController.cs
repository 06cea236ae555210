/*
 * Exposes the older scheduled-task endpoints under the fixed route api/SysTask. It forwards list,
 * detail, save, delete and status-change requests to the TaskService from the base controller.
 * Because the class is marked [Obsolete], code that references TaskController gets a compiler
 * warning, but HTTP routing is unaffected.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using RAZR.DB;
using System;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 定时任务
    /// </summary>
    [Route("api/SysTask")]
    [ApiController]
    [Authorize]
    [Obsolete("重构新版时将弃用")]
    public class TaskController : WebApiBaseController<TaskService>
    {

        /// <summary>
        /// 获取任务分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route(nameof(GetTaskList))]
        [OptSignature(OptName = "获取任务分页列表")]
        public PageResult<SysTask> GetTaskList([FromQuery] TaskQuery query)
        {
            // The path is api/SysTask/GetTaskList, because the class route is a fixed string
            // rather than one built from the controller name.
            return this.Service.GetTaskList(query);
        }

        /// <summary>
        /// 查看任务详情
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [HttpGet]
        [Route(nameof(GetDetail))]
        [OptSignature(OptName = "查看任务详情")]
        public SysTask GetDetail(Guid? taskId)
        {
            return this.Service.GetDetail(taskId);
        }

        /// <summary>
        /// 保存任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        [HttpPost]
        [Route(nameof(SaveTask))]
        [OptSignature(OptName = "保存任务")]
        public string SaveTask(SysTask task)
        {
            return this.Service.SaveTask(task);
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns>异常信息或空字符串</returns>
        [HttpDelete]
        [Route("DeleteTask/{taskId}")]
        [OptSignature(OptName = "删除任务")]
        public string DeleteTask(Guid? taskId)
        {
            // The action name DeleteTask maps to the service method DelTask, and the {taskId}
            // route segment supplies the id.
            return this.Service.DelTask(taskId);
        }

        /// <summary>
        /// 启用禁用任务
        /// </summary>
        /// <param name="taskId"></param>
        /// <param name="status"></param>
        /// <returns>异常信息或空字符串</returns>
        [HttpGet]
        [Route(nameof(UpTaskStatus))]
        [OptSignature(OptName = "启用禁用任务")]
        public string UpTaskStatus(Guid? taskId, Valrelio.Entity.TaskStatus? status)
        {
            // Both values come from the query string of a GET request. The enum binds from either
            // its member name or its numeric value, and a missing status reaches the service as
            // null.
            return this.Service.UpTaskStatus(taskId, status);
        }
    }
}
