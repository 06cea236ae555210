/*
 * Puts several kinds of logs behind LogService: trace logs, task logs, task job logs and data sync
 * logs. Each kind has a paged list bound from the query string, and most also have a detail
 * lookup. Each kind uses its own id type: string for trace logs, nullable Guid for task logs and
 * int for task job logs.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Valrelio.Entity.Dtos;
using Valrelio.Entity.Dtos.InputDtos;
using Valrelio.Entity.Dtos.OutputDtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 跟踪日志控制器
    /// </summary>
    [Authorize]
    [ApiController]
    [Route("api/[controller]")]
    public class TraceLogController : WebApiBaseController<LogService>
    {
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetTraceLogPageList")]
        [OptSignature(OptName = "获取跟踪日志分页列表")]
        public PageResult<TraceLog> GetTraceLogPageList([FromQuery] TraceLogQuery query)
        {
            // TraceLogQuery fields come from the URL, and rows are TraceLog entities.
            return Service.GetTraceLogPageList(query);
        }

        /// <summary>
        /// 获取实体数据
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetTraceLog")]
        [OptSignature(OptName = "获取跟踪日志详情")]
        public TraceLog GetTraceLog(string id)
        {
            // The string id is taken from the query string, as in GetTraceLog?id=....
            return Service.GetTraceLog(id);
        }

        /// <summary>
        /// 获取任务日志列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetTaskLogPageList")]
        [OptSignature(OptName = "获取任务日志列表")]
        public PageResult<TaskLog> GetTaskLogPageList([FromQuery] TaskLogQuery query)
        {
            // Task log paging is routed separately from the task job list below.
            return Service.GetTaskLogPageList(query);
        }

        /// <summary>
        /// 查看任务调度日志详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetTaskLog")]
        [OptSignature(OptName = "查看任务调度日志详情")]
        public TaskLog GetTaskLog(Guid? id)
        {
            // An absent id reaches the service as null.
            return Service.GetTaskLog(id);
        }

        /// <summary>
        /// 获取任务调度日志列表
        /// </summary>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "获取任务日志列表")]
        public PageResult<TaskJobLogListItemDto> GetTaskJobLogPageList([FromQuery] TaskJobLogQueryParam query)
        {
            // The path is api/TraceLog/GetTaskJobLogPageList, and the rows come back as list-item
            // DTOs.
            return Service.GetTaskJobLogPageList(query);
        }

        /// <summary>
        /// 查看任务调度日志详情
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpGet("[action]/{id}")]
        [OptSignature(OptName = "查看任务调度日志详情")]
        public TaskJobLogDto GetTaskJobLogDetail(int id)
        {
            // The int id comes from the path, so a value that is not a number gets a 400 response.
            return Service.GetTaskJobLogDetail(id);
        }

        /// <summary>
        /// 获取数据同步日志
        /// </summary>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "查看RabbitMQ数据同步日志")]
        public PageResult<DataSyncLogDto> GetDataSyncLogPage([FromQuery] DataSyncLogQueryParam param)
        {
            // The operation name describes these as RabbitMQ data sync logs, and
            // DataSyncLogQueryParam binds from the query string.
            return Service.GetDataSyncLogPage(param);
        }
    }
}
