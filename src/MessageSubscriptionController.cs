/*
 * Offers two asynchronous endpoints over message subscriptions: a paged list filtered by a
 * query-string view model, and a delete by id. Both await MessageSubscriptionService and return
 * its result, so the request thread is freed while the service works.
 */
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Valrelio.Entity.Dtos.OutputDtos;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Threading.Tasks;
using Valrelio.Application;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 消息订阅表
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class MessageSubscriptionController : WebApiBaseController<MessageSubscriptionService>
    {
        /// <summary>
        /// 分页获取消息订阅数据
        /// </summary>
        /// <param name="viewModel"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "分页获取消息订阅数据")]
        public async Task<PageResult<MessageSubscriptionListItemDto>> MessageSubscriptionListPage([FromQuery] MessageSubscriptionListPageQueryViewModel viewModel)
        {
            // The path is api/MessageSubscription/MessageSubscriptionListPage, and rows come back
            // as MessageSubscriptionListItemDto.
            return await Service.MessageSubscriptionListPage(viewModel);
        }

        /// <summary>
        /// 删除消息订阅
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete("[action]/{id}")]
        [OptSignature(OptName = "删除消息订阅")]
        public async Task<string> DelMessageSubscription(Guid id)
        {
            // id is a non-nullable Guid taken from the path, so a bad value is rejected with 400
            // and never reaches the service.
            return await Service.DelMessageSubscription(id);
        }
    }
}
