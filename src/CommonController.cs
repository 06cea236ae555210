/*
 * Gives signed-in callers shared lookups and calculations: country and region lists, dictionary
 * lines by code, exchange rates and handling charges. Each action passes its query-string
 * arguments straight through. Dictionary lookups go to the separate DictService property, and
 * every other action goes to the base-class CommonService.
 */
using Valrelio.Application.Controller;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class CommonController : WebApiBaseController<CommonService>
    {
        /// <summary>
        /// Unlike Service, this is a settable property of this controller. If it is still null when
        /// GetDictLineByCode runs, that call throws NullReferenceException before any lookup
        /// happens.
        /// </summary>
        public DictService dictService { get; set; }
         
        /// <summary>
        /// 获取国家与地区
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetCountryList")]
        public List<Region> GetCountryList(bool onlyEnabled = true)
        {
            return Service.GetCountryList(onlyEnabled);
        }

		[HttpGet]
        [Route("GetDictLineByCode")]
        public List<DictLine> GetDictLineByCode(string code)
        {
            return dictService.GetDictLineList(code);
        }

        [HttpGet]
        [Route("CalcExchangeRate")]
        public decimal CalcExchangeRate(string fromCurrency, string toCurrency)
        {
            return Service.CalcExchangeRate(fromCurrency, toCurrency);
        }

        [HttpGet]
        [Route("CalcHandlingcharge")]
        public decimal CalcHandlingcharge(string paymentMethod, decimal pendingAmount, string currency,decimal rate)
        {
            return Service.CalcHandlingcharge(paymentMethod, pendingAmount, currency,rate);
        }
    }
    
}
