/*
 * Exposes authenticated HTTP endpoints under api/User for back-office admin users and their roles,
 * salespeople and department users, action authorization checks, user operation logs, members and
 * a per-user style setting. Each action holds no state of its own: it passes its bound arguments
 * to the UserService instance supplied through the generic base controller and returns that result
 * unchanged. Most actions carry an OptSignature attribute with an operation name, but the
 * salespeople, company, department, authorization, log-query and user-list lookups do not.
 */
using Valrelio.Application;
using Valrelio.Application.Controller;
using Valrelio.Domain;
using Valrelio.Entity;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using RAZR.DB;

namespace Valrelio.Admin.WebAPI.Controllers
{
    /// <summary>
    /// The [controller] token resolves to "User", and [Authorize] applies to every action below, so
    /// unauthenticated requests never reach the service.
    /// </summary>
    [Route("api/[controller]")]
    [ApiController]
    [Authorize]
    public class UserController : WebApiBaseController<UserService>
    {
        /// <summary>
        /// 分页查询用户信息
        /// </summary>
        [HttpGet, Route("GetAdminList"), OptSignature(OptName = "获取后台用户分页列表")]
        public PageResult<AdminUser> GetAdminList([FromQuery] UserQuery query)
        {
            // Paging and filter fields come from the query string into UserQuery; the service's
            // PageResult is returned as is.
            return Service.GetAdminPageList(query);
        }

        /// <summary>
        /// 查看用户信息
        /// </summary>
        [HttpGet, Route("GetAdmin"), OptSignature(OptName = "获取后台用户详情")]
        public AdminUser GetAdmin(Guid? userID)
        {
            // userID is read from the query string, so a request without it passes null to the
            // service.
            return Service.GetAdmin(userID);
        }

        /// <summary>
        /// 保存用户信息
        /// </summary>
        /// <param name="user">用户信息</param>
        [HttpPost, Route("SaveAdmin"), OptSignature(OptName = "保存后台用户信息")]
        public Guid? SaveAdmin(AdminUser user)
        {
            // Under [ApiController] the complex AdminUser parameter is bound from the request
            // body; the nullable Guid returned by the service goes back to the caller.
            return Service.SaveAdmin(user);
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        [HttpDelete, Route("DeleteAdminUser/{userID}"), OptSignature(OptName = "删除后台用户")]
        public string DeleteAdminUser(Guid? userID)
        {
            // userID is taken from the path segment named in the route template, not from the
            // query string.
            return Service.DeleteAdminUser(userID);
        }

        /// <summary>
        /// 获取后台用户角色
        /// </summary>
        [HttpGet, Route("GetRoleList"), OptSignature(OptName = "获取角色列表")]
        public List<RoleEx> GetRoleList()
        {
            // Takes no input; the role list comes entirely from the service.
            return Service.GetRoleList();
        }

        /// <summary>
        /// 保存后台用户角色
        /// </summary>
        [HttpPost, Route("SaveUserRole"), OptSignature(OptName = "保存角色信息")]
        public string SaveUserRole(Guid?[] roleIds, Guid? userID)
        {
            return Service.SaveUserRole(roleIds, userID);
        }

        /// <summary>
        /// 获取业务员列表
        /// </summary>
        [HttpGet, Route("GetSalersList")]
        public List<AdminUser> GetSalersList(int type = 0)
        {
            // type falls back to 0 when the query string omits it.
            return Service.GetSalersList(type);
        }

        [HttpGet, Route("GetSalerCompanyList")]
        public List<Company> GetSalerCompanyList()
        {
            // Takes no input; the company list comes entirely from the service.
            return Service.GetSalerCompanyList();
        }

        [HttpGet, Route("GetDeptUserList")]
        public List<AdminUserOutputDto> GetDeptUserList(Guid? deptID)
        {
            // deptID is optional in the query string and reaches the service as null when absent.
            return Service.GetDeptUserList(deptID);
        }

        [HttpGet, Route("GetUserActionAuthorize")]
        public List<Guid?> GetUserActionAuthorize() { return Service.GetUserActionAuthorize(); }

        [HttpGet, Route("CheckUserActionAuthorize")]
        public bool CheckUserActionAuthorize(Guid actionId)
        {
            // actionId is a non-nullable Guid read from the query string; the service decides the
            // boolean.
            return Service.CheckUserActionAuthorize(actionId);
        }

        #region 用户日志
        /// <summary>
        /// The [action] token makes the path api/User/AddUserOperationLog.
        /// </summary>
        [HttpPost("[action]"), OptSignature(OptName = "添加用户操作日志")]
        public async Task<bool> AddUserOperationLog(AddUserOperationLogDto userOperationLogDto) {
            try
            {
                await Service.AddUserOperationLog(userOperationLogDto);
                // true is the only value this action returns; any exception from the awaited
                // service call is rethrown by the catch block instead of turning into false.
                return true;
            }
            catch (Exception ex) {
                throw ex;
            }
        }

        [HttpGet("[action]")]
        public async Task<PageResult<UserOperationLog>> GetUserOperationLogPageList([FromQuery] UserOperationLogQueryParam userOperationLogQueryParam)
        {
            // The same [action] token routing applies here; the query parameters bind into
            // UserOperationLogQueryParam.
            return await Service.GetUserOperationLogPageList(userOperationLogQueryParam);
        }
        #endregion

        #region 会员管理

        [HttpGet, Route("GetMemberList"), OptSignature(OptName = "获取会员分页列表")]
        public PageResult<User> GetMemberList([FromQuery] UserQuery query)
        {
            // Members use the same UserQuery type as the admin list but a separate service method,
            // so the two lists are paged independently.
            return Service.GetMemberPageList(query);
        }

        [HttpGet, Route("GetUserList")]
        public List<User> GetUserList(String UserName) {
            // UserName comes from the query string and goes to the service unchanged.
            return Service.GetUserList(UserName);
        }

        /// <summary>
        /// 查看会员信息
        /// </summary>
        [HttpGet, Route("GetMember"), OptSignature(OptName = "获取会员详情")]
        public User GetMember(Guid? userID)
        {
            return Service.GetMember(userID);
        }

        /// <summary>
        /// 保存会员信息
        /// </summary>
        /// <param name="user">会员信息</param>
        [HttpPost, Route("SaveMember"), OptSignature(OptName = "保存会员信息")]
        public string SaveMember(User user)
        {
            return Service.SaveMember(user);
        }

        /// <summary>
        /// 删除会员
        /// </summary>
        [HttpDelete, Route("DeleteUser/{userID}"), OptSignature(OptName = "删除会员信息")]
        public string DeleteUser(Guid? userID)
        {
            // As with admin deletion, userID is taken from the route path, and the service's
            // string result is returned.
            return Service.DeleteUser(userID);
        }

        /// <summary>
        /// 重发激活邮件
        /// </summary>
        [HttpPost, Route("ResendActivation"), OptSignature(OptName = "重发激活邮件")]
        public string ResendActivation(Guid? userID)
        {
            return Service.ResendActivation(userID);
        }

        /// <summary>
        /// 获取用户自定义样式
        /// </summary>
        [HttpGet, Route("GetUserStyle"), OptSignature(OptName = "获取用户自定义样式")]
        public SimpleData<string> GetUserStyle() {
            // The style string comes back wrapped in SimpleData rather than as a bare string.
            return Service.GetUserStyle();
        }

        /// <summary>
        /// 更新用户自定义样式
        /// </summary>
        [HttpPost, Route("UpdateUserStyle"),OptSignature(OptName = "更新用户自定义样式")]
        public void UpdateUserStyle(UserStyle userStyle) {
            // Returns nothing, so the response body is empty.
            Service.UpdateUserStyle(userStyle);
        }
        #endregion
    }
}
