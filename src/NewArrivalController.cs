using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 新品到货控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class NewArrivalController : WebApiBaseController<NewArrivalService>
    {
        /// <summary>
        /// 获取新品到货列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetPageList")]
        [OptSignature(OptName = "获取新品到货列表")]
        public PageResult<NewArrival> GetPageList([FromQuery]NewArrivalQuery query) => Service.GetPageList(query);

        /// <summary>
        /// 获取新品到货
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetNewArrival")]
        [OptSignature(OptName = "查看新品到货详情")]
        public NewArrival GetNewArrival(Guid? id) => Service.GetNewArrival(id);

        /// <summary>
        /// 保存新品到货
        /// </summary>
        /// <param name="id"></param>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveNewArrival/{id?}")]
        [OptSignature(OptName = "保存新品到货")]
        public Guid? SaveNewArrival(Guid? id, NewArrivalInputDto model) => Service.SaveNewArrival(id, model);

        /// <summary>
        /// 删除新品到货
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DeleteNewArrival/{id}")]
        [OptSignature(OptName = "删除新品到货")]
        public string DeleteNewArrival(Guid? id) => Service.DeleteNewArrival(id);
    }
}
