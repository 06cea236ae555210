/*
 * Exposes configuration records under api/Config to signed-in callers: a paged list, a single get,
 * a save and a delete. It also reads and saves a ConfigEx mapping for one configuration. Each
 * action forwards to ConfigService and returns its result unchanged.
 */
using Valrelio.Application.Controller;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Valrelio.Domain;
using Valrelio.Application;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class ConfigController : WebApiBaseController<ConfigService>
    {
        [HttpGet]
        [Route("GetList")]
        [OptSignature(OptName = "获取配置分页列表")]
        public PageResult<Config> GetList([FromQuery] ConfigQuery query)
        {
            return Service.GetList(query);
        }

        [HttpGet]
        [Route("GetConfig")]
        [OptSignature(OptName = "获取配置详情")]
        public Config GetConfig(Guid? ConfigID)
        {
            return Service.GetConfig(ConfigID);
        }

        [HttpPost]
        [Route("SaveConfig")]
        [OptSignature(OptName = "保存配置信息")]
        public Guid? SaveConfig(Entity.Config model)
        {
            return Service.SaveConfig(model);
        }

		
        /// <summary>
        /// The template names ConfigID while the parameter is configID. Route values bind by name
        /// without regard to case, so the segment still reaches the parameter.
        /// </summary>
        [HttpDelete]
        [Route("DeleteConfig/{ConfigID}")]
        [OptSignature(OptName = "删除配置信息")]
        public string DeleteConfig(Guid? configID)
        {
            return Service.DeleteConfig(configID);
        }
        

        /// <summary>
        /// The two map actions have no OptSignature, unlike the rest of this controller.
        /// </summary>
        [HttpGet]
        [Route("GetConfigMap")]
        public ConfigEx GetConfigMap(Guid? configID)
        {
            return Service.GetConfigMap( configID);
        }

        [HttpPost]
        [Route("SaveConfigMap")]
        public string SaveConfigMap(ConfigEx model)
        {
            return Service.SaveConfigMap(model);
        }

    }


}
