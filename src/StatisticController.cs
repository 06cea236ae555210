/*
 * Exposes statistic settings and paged inquiry statistics under api/Statistic, with each route
 * named after its action. Settings are saved as a list of StatisticSettingDto and read back as the
 * same type, so a save followed by a get returns the list in the same shape.
 */
using Valrelio.Domain.IService;
using Valrelio.Entity;
using Valrelio.Entity.Dtos.OutputDtos;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 统计控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class StatisticController : WebApiBaseController<StatisticService>
    {
        /// <summary>
        /// 保存统计设置
        /// </summary>
        /// <param name="statisticSettingDtoList"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "保存统计设置")]
        public async Task<ActionResult<string>> SaveStatisticSetting(List<StatisticSettingDto> statisticSettingDtoList)
        {
            // The awaited string converts implicitly to ActionResult<string>, so the service
            // result becomes the response body with status 200.
            return await Service.SaveStatisticSetting(statisticSettingDtoList);
        }

        /// <summary>
        /// 获取统计设置
        /// </summary>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "获取统计设置")]
        public async Task<ActionResult<List<StatisticSettingDto>>> GetStatisticSetting()
        {
            return await Service.GetStatisticSetting();
        }

        /// <summary>
        /// 分页获取询价统计数据
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [HttpGet("[action]")]
        [OptSignature(OptName = "分页获取询价统计数据")]
        public async Task<ActionResult<PageResult<RfqStatisticListItemDto>>> GetRfqStatisticListPage([FromQuery] RfqStatisticQueryParam param)
        {
            // RfqStatisticQueryParam is read from the query string, and the returned PageResult is
            // built by the service.
            return await Service.GetRfqStatisticListPage(param);
        }
    }
}
