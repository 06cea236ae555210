/*
 * Serves authenticated endpoints under api/PriceCoefficient to page, fetch, save and delete
 * price-coefficient records, forwarding each request to PriceCoefficientService through Service
 * and returning its result directly.
 */
using Valrelio.Application.Controller;
using Valrelio.Application;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using RAZR.DB;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using System;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class PriceCoefficientController : WebApiBaseController<PriceCoefficientService>
    {
        /// <summary>
        /// 获取列表
        /// </summary>
        /// <returns>平台系数分页实体</returns>
        [HttpGet]
        [Route("GetPageList")]
        [OptSignature(OptName = "获取平台价格系数列表")]
        public PageResult<PriceCoefficient> GetPageList([FromQuery] PriceCoefficientQeury query)
        {
            // The query type is spelled PriceCoefficientQeury, and [FromQuery] fills it from
            // query-string keys.
            return Service.GetPageList(query);
        }

        /// <summary>
        /// 获取详情
        /// </summary>
        /// <param name="id">平台系数ID</param>
        /// <returns>平台系数实体</returns>
        [HttpGet]
        [Route("GetPriceCoefficient")]
        [OptSignature(OptName = "获取平台系数详情")]
        public PriceCoefficient GetPriceCoefficient(Guid? id)
        {
            return Service.GetPriceCoefficient(id);
        }

        /// <summary>
        /// 保存系数信息
        /// </summary>
        [HttpPost]
        [Route("SavePriceCoefficient/{id?}")]
        [OptSignature(OptName = "保存爬虫信息")]
        public Guid? SavePriceCoefficient(Guid? id, PriceCoefficientDto model)
        {
            // The template makes {id} optional. POST .../SavePriceCoefficient/<guid> supplies that
            // id alongside the body model, while POST .../SavePriceCoefficient leaves id null.
            // Both values go to the service, which decides what a null id means.
            return Service.SavePriceCoefficient(id, model);
        }

        /// <summary>
        /// 删除平台系数
        /// </summary>
        /// <param name="id">平台系数ID</param>
        /// <returns>平台系数ID</returns>
        [HttpDelete]
        [Route("DeletePriceCoefficient/{id}")]
        [OptSignature(OptName = "删除平台系数")]
        public string DeletePriceCoefficient(Guid? id)
        {
            // The id comes from the path segment, and a segment that is not a valid Guid yields a
            // 400 from [ApiController] before this runs.
            return Service.DeletePriceCoefficient(id);
        }
    }
}
