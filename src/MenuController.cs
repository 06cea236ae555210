using Valrelio.Application;
using Valrelio.Application.Controller;
using RAZR.DB;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System;
using System.Collections.Generic;
using Valrelio.Entity.Dtos.InputDtos;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// 安全管理-菜单控制器
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class MenuController : WebApiBaseController<MenuService>
    {
        #region 菜单管理

        /// <summary>
        /// 获取菜单列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMenuList")]
        [OptSignature(OptName = "获取菜单列表")]
        [Obsolete("重构新版时将弃用")]
        public PageResult<Menu> GetMenuList([FromQuery] MenuQuery query) => Service.GetMenuPageList(query);

        /// <summary>
        /// 获取菜单列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetRouteList")]
        [OptSignature(OptName = "获取菜单列表")]
        public PageResult<RouteDto> GetRouteList([FromQuery] RouteQuery query) => Service.GetRoutePageList(query);

        /// <summary>
        /// 获取主菜单列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMainMenu")]
        [Obsolete("重构新版时将弃用")]
        public List<Menu> GetMainMenu() => Service.GetMainMenu();

        /// <summary>
        /// 获取主菜单列表
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMainRoute")]
        public List<RouteDto> GetMainRoute() => Service.GetMainRoute();

        /// <summary>
        /// 获取菜单编码
        /// </summary>
        /// <param name="parentCode"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMenuCode")]
        [Obsolete("重构新版时将弃用")]
        public dynamic GetMenuCode(string parentCode) => Service.GetMenuCode(parentCode);

        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMenu")]
        [Obsolete("重构新版时将弃用")]
        public Menu GetMenu(Guid? menuID) => Service.GetMenu(menuID);

        /// <summary>
        /// 获取菜单
        /// </summary>
        /// <param name="routeID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetRoute")]
        public RouteDto GetRoute(Guid? routeID) => Service.GetRoute(routeID);

        /// <summary>
        /// 保存菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveMenu")]
        [OptSignature(OptName = "保存菜单")]
        [Obsolete("重构新版时将弃用")]
        public string SaveMenu(Menu model) => Service.SaveMenu(model);

        /// <summary>
        /// 保存菜单
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveRoute")]
        [OptSignature(OptName = "新保存菜单")]
        public string SaveRoute(RouteDto model) => Service.SaveRoute(model);

        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DelMenu/{menuID}")]
        [OptSignature(OptName = "删除菜单")]
        [Obsolete("重构新版时将弃用")]
        public string DelMenu(Guid? menuID) => Service.DelMenu(menuID);

        /// <summary>
        /// 删除菜单
        /// </summary>
        /// <param name="routeID"></param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DelRoute/{routeID}")]
        [OptSignature(OptName = "新删除菜单")]
        public string DelRoute(Guid? routeID) => Service.DelRoute(routeID);

        /// <summary>
        /// 调整菜单顺序
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("ChangePosition")]
        [OptSignature(OptName = "调整顺序")]
        [Obsolete("重构新版时将弃用")]
        public string ChangePosition(MenuSortInputDto dto) => Service.ChangePosition(dto.MenuCode, dto.Direction);

        /// <summary>
        /// 调整菜单顺序
        /// </summary>
        /// <param name="dto"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("NewChangePosition")]
        [OptSignature(OptName = "新调整顺序")]
        public string NewChangePosition(RouteSortInputDto dto) => Service.NewChangePosition(dto.RouteID,dto.ParentId,dto.Direction);

        /// <summary>
        /// 获取菜单树
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMenuNodes")]
        [Obsolete("重构新版时将弃用")]
        public List<MenuNode> GetMenuNodes() => Service.GetBKMenuNodes(false);

        /// <summary>
        /// 获取菜单树
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetRouteNav")]
        public List<RouteNode> GetRouteNav() => Service.GetRouteNav(false);

        /// <summary>
        /// 获取新菜单操作编码
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        [Route("GetNewActionCode")]
        public dynamic GetNewActionCode() => Service.GetNewActionCode();

        /// <summary>
        /// 保存菜单关联操作
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("SaveMenuAction/{id?}")]
        [OptSignature(OptName = "保存菜单关联操作")]
        public Guid? SaveMenuAction([FromRoute] Guid? id, [FromBody] MenuActionInputDto model) => Service.SaveMenuAction(id, model);

        /// <summary>
        /// 获取菜单操作列表
        /// </summary>
        /// <param name="menuID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetMenuActionList")]
        [Obsolete("重构新版时将弃用")]
        public List<MenuAction> GetMenuActionList(Guid? menuID) => Service.GetMenuActionList(menuID);

        /// <summary>
        /// 获取菜单操作列表
        /// </summary>
        /// <param name="routeID"></param>
        /// <returns></returns>
        [HttpGet]
        [Route("GetRouteActionList")]
        public List<MenuAction> GetRouteActionList(Guid? routeID) => Service.GetRouteActionList(routeID);

        /// <summary>
        /// 删除菜单操作
        /// </summary>
        /// <param name="actionID">ID</param>
        /// <returns></returns>
        [HttpDelete]
        [Route("DelMenuAction/{actionID}")]
        [OptSignature(OptName = "删除菜单关联操作")]
        public string DelMenuAction(Guid? actionID) => Service.DelMenuAction(actionID);
        #endregion
    }
}
