/*
 * Serves the current scheduled-job endpoints and forwards every request to the TaskJobService from
 * the base controller. A job is identified by an int id for the detail lookup and by its name for
 * delete, enable and run. Each route is api/TaskJob/ plus the method name through the [action]
 * token. Delete and run add the job name as a further path segment. The list returns
 * TaskJobListItemDto rows, while detail and save use the fuller TaskJobDto.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Valrelio.Domain;
using Valrelio.Entity.Dtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using System.ComponentModel.DataAnnotations;
using Valrelio.Entity.Dtos.InputDtos;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 定时任务
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class TaskJobController : WebApiBaseController<TaskJobService>
    {
        /// <summary>
        /// 获取任务分页列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("[action]")]
        [OptSignature(OptName = "获取任务分页列表")]
        public PageResult<TaskJobListItemDto> GetTaskJobList([FromQuery] TaskJobQueryParam query)
        {
            return Service.GetTaskJobList(query);
        }

        /// <summary>
        /// 查看任务详情
        /// </summary>
        /// <param name="taskId"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("[action]")]
        [OptSignature(OptName = "查看任务详情")]
        public TaskJobDto GetTaskJobDetail([Required] int taskId)
        {
            return Service.GetTaskJobDetail(taskId);
        }

        /// <summary>
        /// 保存任务
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("[action]")]
        [OptSignature(OptName = "保存任务")]
        public string SaveTaskJob(TaskJobDto task)
        {
            return Service.SaveTaskJob(task);
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="taskJobName"></param>
        /// <returns>异常信息或空字符串</returns>
        [HttpDelete]
        [Route("[action]/{taskJobName}")]
        [OptSignature(OptName = "删除任务")]
        public string DeleteTaskJob(string taskJobName)
        {
            // taskJobName is taken from the path segment after DeleteTaskJob/, not from the query
            // string or body.
            return Service.DeleteTaskJob(taskJobName);
        }

        /// <summary>
        /// 启用禁用任务
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns>异常信息或空字符串</returns>
        [HttpPost]
        [Route("[action]")]
        [OptSignature(OptName = "启用禁用任务")]
        public string EnableTaskJob(TaskJobEnableViewModel viewModel)
        {
            // The body model is split into TaskJobName and IsEnable, so the service receives a
            // name and a flag rather than the view model itself.
            return Service.EnableTaskJob(viewModel.TaskJobName, viewModel.IsEnable);
        }

        /// <summary>
        /// 执行任务
        /// </summary>
        /// <param name="taskJobName"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("[action]/{taskJobName}")]
        [OptSignature(OptName = "执行任务")]
        public string RunTaskJob(string taskJobName)
        {
            // The job name from the path is the only input, and the string the service returns
            // becomes the response body.
            return Service.RunTaskJob(taskJobName);
        }
    }
}
