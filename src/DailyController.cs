/*
 * Provides two daily reporting reads for authenticated callers, each binding its filter DTO from
 * the query string and returning the list DailyService produces.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.ViewModels;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// The routes resolve to api/Daily/GetDailyInquirie and api/Daily/GetDailyException.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class DailyController : WebApiBaseController<DailyService>
    {
        /// <summary>
        /// 获取每日询盘
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDailyInquirie")]
        [OptSignature(OptName = "获取每日询盘占比统计")]
        public async Task<List<DailyInquirieViewModel>> GetDailyInquirie([FromQuery] DailyInquirieDto dto)
        {
            // This awaits the service's async variant, so the request thread is not held while the
            // figures are computed.
            return await Service.GetDailyInquirieAsync(dto);
        }


        /// <summary>
        /// 获取每日异常
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetDailyException")]
        [OptSignature(OptName = "获取每日异常")]
        public List<DaliyExceptionViewModel> GetDailyException([FromQuery] DailyExDto dto)
        {
            // This action is synchronous, unlike GetDailyInquirie.
            return Service.GetDailyException(dto);
        }
    }
}
