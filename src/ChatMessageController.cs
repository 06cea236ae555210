/*
 * Reads chat messages and updates their state for authenticated callers under
 * api/ChatMessage/{action}, through ChatService.
 */
using Valrelio.Domain;
using Valrelio.Entity;
using TALVARIO.DB;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Application;
using Valrelio.Application.Controller;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]/[action]")]
    [ApiController]
    [Authorize]
    public class ChatMessageController : WebApiBaseController<ChatService>
    {
        /// <summary>
        /// Only dto.Index is passed to the service, so any other fields bound from the query string
        /// do not reach GetChatMsgAsync here.
        /// </summary>
        [HttpGet]
        public async Task<ChutMessageModel> GetChatMessage([FromQuery]ChatMsgPageDto dto) {
            return await Service.GetChatMsgAsync(dto.Index);
        }

        [HttpPost]
        public async Task UpdateChatMsgState(ChatMsgReadDto dto)
        {
            await Service.UpdateChatMsgStateAsync(dto);
        }
    }
}
