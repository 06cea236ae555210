/*
 * Lets authenticated clients page through manufacturers, read brand stock data and update it. Each
 * call goes through ManufacturerService, and only the update action carries an operation name.
 */
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Valrelio.Application;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 制造商控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ManufacturerController : WebApiBaseController<ManufacturerService>
    {
        /// <summary>
        /// 分页获取数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetPageList")]
        public PageResult<ManufacturerDto> GetPageList([FromQuery] ManufacturerQuery query)
        {
            // ManufacturerQuery binds from the query string, and rows come back as ManufacturerDto
            // rather than raw entities.
            return Service.GetPageList(query);
        }

        #region 品牌库存
        /// <summary>
        /// 获取品牌库存信息
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMfgList")]
        public List<ManufacturerOutputDto> GetMfgList()
        {
            // Takes no input and returns the service's whole list, with no paging.
            return Service.GetMfgList();
        }

        /// <summary>
        /// 修改品牌库存信息
        /// </summary>
        /// <param name="manufacturerDto"></param>
        /// <returns></returns>
        [HttpPost("[action]")]
        [OptSignature(OptName = "修改品牌库存信息")]
        public string UpdateManufacturer(UpdateManufacturerInStockDto manufacturerDto)
        {
            // The [action] token in HttpPost makes the path api/Manufacturer/UpdateManufacturer,
            // and the body binds to UpdateManufacturerInStockDto. An exception from the service is
            // caught and thrown again, so it still leaves the action.
            try {
                return Service.UpdateManufacturer(manufacturerDto);
            } catch (Exception e) {

                throw e;
            }
        }

        #endregion
    }
}
