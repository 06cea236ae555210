/*
 * Serves three read-only inquiry statistic queries under api/RfqStatistic, and each one takes a
 * query-bound BomQuery and returns the service result as is. The list call yields BomDataModel
 * rows, while both out-of-stock calls yield a single ErpRfqStatistic.
 */
using Valrelio.Domain.IService;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 询价统计控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class RfqStatisticController : WebApiBaseController<RfqStatisticService>
    {
        /// <summary>
        /// 获取询价统计列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetRfqStatisticList")]
        [OptSignature(OptName = "获取询价统计列表")]
        public List<BomDataModel> GetRfqStatisticList([FromQuery] BomQuery query)
        {
            // Calls go through RfqStatisticService rather than the inherited Service member that
            // the other controllers use.
            return RfqStatisticService.GetRfqStatisticList(query);
        }
        /// <summary>
        /// 获取每日无货统计列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetNostockDayStatisticList")]
        [OptSignature(OptName = "获取每日无货统计列表")]
        public ErpRfqStatistic GetNostockDayStatisticList([FromQuery] BomQuery query)
        {
            return RfqStatisticService.GetNostockDayStatisticList(query);
        }
        /// <summary>
        /// 获取无货产品列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetNostockProductList")]
        [OptSignature(OptName = "获取无货产品列表")]
        public ErpRfqStatistic GetNostockProductList([FromQuery] BomQuery query)
        {
            // Takes the same query type and returns the same type as the daily out-of-stock call;
            // only the service method differs.
            return RfqStatisticService.GetNostockProductList(query);
        }
    }
}
