using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 汇率控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ExchangeRateController : WebApiBaseController<ExchangeRateService>
    {

        /// <summary>
        /// 获取汇率列表
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet("GetList")]
        [OptSignature(OptName = "获取汇率分页列表")]
        public PageResult<ExchangeRate> GetList([FromQuery] ExchangeRateQuery query)
            => Service.GetList(query);

        /// <summary>
        /// 获取汇率详情
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetExchangeRate")]
        [OptSignature(OptName = "获取汇率详情")]
        public ExchangeRate GetExchangeRate(Guid? erid)
            => Service.GetExchangeRate(erid);

        /// <summary>
        /// 保存汇率
        /// </summary>
        /// <param name="exRate"></param>
        /// <returns></returns>
        [HttpPost("SaveExchangeRate")]
        [OptSignature(OptName = "保存汇率")]
        public string SaveExchangeRate(ExchangeRate exRate)
            => Service.SaveExchangeRate(exRate);

        /// <summary>
		/// 删除汇率
        /// </summary>
        /// <param name="erid">汇率id</param>
        /// <returns></returns>
        [HttpDelete("DeleteExchangeRate/{erid}")]
        [OptSignature(OptName = "删除汇率")]
        public string DeleteExchangeRate(Guid? erid)
            => Service.DeleteExchangeRate(erid);

        /// <summary>
		/// 获取汇率更新记录
        /// </summary>
        /// <returns></returns>
        [HttpGet("GetRecordPageList")]
        [OptSignature(OptName = "查看汇率更新记录")]
        public PageResult<ExchangeRateRecord> GetRecordPageList([FromQuery] ExchangeRateQuery query)
            => Service.GetRecordPageList(query);
    }
}
