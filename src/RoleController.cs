namespace Valrelio.Admin.WebAPI.Controllers;

/// <summary>
/// 角色服务接口控制器
/// </summary>
[Route("api/[controller]")]
[ApiController]
[Authorize]
public class RoleController : WebApiBaseController<RoleService>
{
    /// <summary>
    /// 获取角色列表
    /// </summary>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetList")]
    [OptSignature(OptName = "获取角色列表")]
    public PageResult<Role> GetList([FromQuery] RoleQuery query)
    {
        return Service.GetList(query);
    }

    /// <summary>
    /// 获取部门下角色列表
    /// </summary>
    /// <param name="deptID"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetDeptRoleList")]
    [OptSignature(OptName = "获取部门下角色列表")]
    public List<Role> GetDeptRoleList(Guid? deptID)
    {
        // deptID may be null, and the service decides what a missing department returns.
        return Service.GetDeptRoleList(deptID);
    }

    /// <summary>
    /// 获取角色详情
    /// </summary>
    /// <param name="roleID"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetRole")]
    [OptSignature(OptName = "获取角色详情")]
    public Role GetRole(Guid? roleID)
    {
        return Service.GetRole(roleID);
    }

    /// <summary>
    /// 保存角色设置
    /// </summary>
    /// <param name="role"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveRole")]
    [OptSignature(OptName = "保存角色")]
    public Guid SaveRole(Role role)
    {
        return Service.SaveRole(role);
    }

    /// <summary>
    /// 删除角色设置
    /// </summary>
    /// <param name="roleID"></param>
    /// <returns></returns>
    [HttpDelete]
    [Route("DeleteRole/{roleID}")]
    [OptSignature(OptName = "删除角色")]
    public string DeleteRole(Guid? roleID)
    {
        // The route segment binds to roleID; the service returns a string message rather than
        // throwing for a role that cannot be deleted.
        return Service.DeleteRole(roleID);
    }

    /// <summary>
    /// 获取角色权限列表
    /// </summary>
    /// <param name="roleID"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetRoleAuthorize")]
    [OptSignature(OptName = "获取角色权限列表")]
    public List<TreeModel> GetRoleAuthorize(Guid? roleID)
    {
        return Service.GetRoleAuthorize(roleID);
    }

    /// <summary>
    /// 保存角色权限设置
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveRoleAuthorize")]
    [OptSignature(OptName = "保存角色权限设置")]
    public void SaveRoleAuthorize(RoleAuthorizeInputDto result)
    {
        // Menu and action ids are saved in one call, so a client must send both complete sets each
        // time or risk the service overwriting them.
        Service.SaveRoleAuthorize(result.RoleID, result.MenuIds, result.ActionIds);
    }

    /// <summary>
    /// 获取角色用户列表
    /// </summary>
    /// <param name="roleID"></param>
    /// <param name="query"></param>
    /// <returns></returns>
    [HttpGet]
    [Route("GetAdminPageList")]
    [OptSignature(OptName = "获取角色用户列表")]
    public PageResult<AdminUser> GetAdminPageList(Guid? roleID, [FromQuery] UserQuery query)
    {
        // roleID comes from the query string separately from UserQuery, so the paging filters and
        // the role filter are bound independently.
        return Service.GetAdminPageList(roleID, query);
    }

    /// <summary>
    /// 保存角色用户设置
    /// </summary>
    /// <param name="result"></param>
    /// <returns></returns>
    [HttpPost]
    [Route("SaveRoleUser")]
    [OptSignature(OptName = "保存角色用户设置")]
    public void SaveRoleUser(RoleUserInputDto result)
    {
        // The argument order (users, then role) is the reverse of SaveRoleAuthorize's, so keep it
        // in mind when changing the service signature.
        Service.SaveRoleUser(result.UserIds, result.RoleID);
    }
}
