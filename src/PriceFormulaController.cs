/*
 * Exposes authenticated endpoints under api/PriceFormula to page, fetch, save and delete pricing
 * formulas, forwarding each request to PriceFormulaService through Service and returning its
 * result as the response.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Entity;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;
using Valrelio.Domain;
using System;
using Microsoft.AspNetCore.Authorization;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class PriceFormulaController : WebApiBaseController<PriceFormulaService>
    {
        /// <summary>
        /// 获取定价分页列表
        /// </summary>
        /// <param name="query">定价查询实体</param>
        /// <returns>定价实体分页结果</returns>
        [HttpGet]
        [Route("GetList")]
        [OptSignature(OptName = "获取定价列表")]
        public PageResult<PriceFormula> GetList([FromQuery] PriceFormulaQuery query)
        {
            return Service.GetList(query);
        }

        /// <summary>
        /// 获取定价详情
        /// </summary>
        /// <param name="formulaID">定价ID</param>
        /// <returns>定价详情实体</returns>
        [HttpGet]
        [Route("GetPriceFormula")]
        [OptSignature(OptName = "获取定价详情")]
        public PriceFormula GetPriceFormula(Guid? formulaID)
        {
            // formulaID binds from the query string, as in GetPriceFormula?formulaID=<guid>, and
            // is null when the key is absent.
            return Service.GetPriceFormula(formulaID);
        }

        /// <summary>
        /// 保存定价
        /// </summary>
        /// <param name="priceFormula">定价实体</param>
        /// <returns>定价ID</returns>
        [HttpPost]
        [Route("SavePriceFormula")]
        [OptSignature(OptName = "保存定价信息")]
        public string SavePriceFormula(PriceFormula priceFormula)
        {
            // The PriceFormula entity is bound from the request body, and the id comes back as a
            // string rather than the Guid? that the lookup actions take.
            return Service.SavePriceFormula(priceFormula);
        }

        /// <summary>
        /// 删除定价
        /// </summary>
        /// <param name="formulaID">定价ID</param>
        [HttpDelete]
        [Route("DeletePriceFormula/{formulaID}")]
        [OptSignature(OptName = "删除定价信息")]
        public string DeletePriceFormula(Guid? formulaID)
        {
            // The route segment is named {formulaID} to match the parameter name, which is how the
            // path value reaches it.
            return Service.DeletePriceFormula(formulaID);
        }
    }
}
