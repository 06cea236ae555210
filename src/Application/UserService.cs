/*
 * Serves both admin users and site members, plus role assignment, action permissions, operation
 * logs and the current user's style. Several methods read Authenticator.CurrentUser, so their
 * results depend on who is signed in: the saler's companies, the permission list, the log's user
 * name and the style. ResendActivation renders the Activation template through
 * MessageTemplateService and sends the result.
 */
namespace Valrelio.Application;

/// <summary>后台用户与会员服务</summary>
public class UserService : BaseService
{
    public MessageTemplateService MessageTemplateService { get; set; }

    public PageResult<AdminUser> GetAdminPageList(UserQuery query) =>
        Db.Set<AdminUser>().Where(u => (string.IsNullOrEmpty(query.UserName) || u.UserName.Contains(query.UserName)) && (query.DeptID == null || u.DeptID == query.DeptID))
            .OrderByDescending(u => u.CreateTime).ToPageResult(query);

    public AdminUser GetAdmin(Guid? userID) => Get<AdminUser>(userID);
    public Guid? SaveAdmin(AdminUser user) => (Guid)Save(user);
    public string DeleteAdminUser(Guid? userID) => Delete<AdminUser>(userID);

    /// <summary>
    /// Loads the roles, then runs a separate query per role for its user IDs, so n roles cost n + 1
    /// queries.
    /// </summary>
    public List<RoleEx> GetRoleList() => Db.Set<Role>().OrderByDescending(r => r.CreateTime).AsEnumerable()
        .Select(r => Map(r, new RoleEx { UserIds = Db.Set<UserRole>().Where(ur => ur.RoleID == r.ID).Select(ur => ur.UserID).ToList() })).ToList();

    public string SaveUserRole(Guid?[] roleIds, Guid? userID)
    {
        if (Get<AdminUser>(userID) == null) return "用户不存在";
        // OfType<Guid> drops null entries and Distinct drops repeats, so [a, null, a, b] gives
        // rows for a and b. The filter selects all of the user's UserRole rows. roleIds must not
        // be null.
        Replace<UserRole>(ur => ur.UserID == userID, roleIds.OfType<Guid>().Distinct().Select(r => new UserRole { ID = Guid.NewGuid(), UserID = userID.Value, RoleID = r }));
        return "";
    }

    /// <summary>
    /// Only users with SalerType above 0 are listed. Type 0 returns all of them; any other value
    /// returns only that SalerType.
    /// </summary>
    public List<AdminUser> GetSalersList(int type) => Db.Set<AdminUser>().Where(u => u.SalerType > 0 && (type == 0 || u.SalerType == type)).OrderBy(u => u.UserName).ToList();

    public List<Company> GetSalerCompanyList()
    {
        // With nobody signed in, userID is null and SalerID is compared to null.
        var userID = Authenticator.CurrentUser?.ID;
        return Db.Set<Company>().Where(c => c.SalerID == userID).OrderByDescending(c => c.CreateTime).ToList();
    }

    public List<AdminUserOutputDto> GetDeptUserList(Guid? deptID) =>
        Db.Set<AdminUser>().Where(u => u.DeptID == deptID).Select(u => new AdminUserOutputDto { ID = u.ID, UserName = u.UserName, RealName = u.RealName }).ToList();

    public List<Guid?> GetUserActionAuthorize()
    {
        var userID = Authenticator.CurrentUser?.ID;
        var roleIds = Db.Set<UserRole>().Where(ur => ur.UserID == userID).Select(ur => ur.RoleID);
        // Grants from all of the user's roles are merged, and Distinct removes an action that
        // several roles grant.
        return Db.Set<RoleAction>().Where(ra => roleIds.Contains(ra.RoleID)).Select(ra => (Guid?)ra.ActionID).Distinct().ToList();
    }

    /// <summary>
    /// Loads the full permission list on every call and checks membership in memory.
    /// </summary>
    public bool CheckUserActionAuthorize(Guid actionId) => GetUserActionAuthorize().Contains(actionId);

    public async Task AddUserOperationLog(AddUserOperationLogDto dto)
    {
        // The user name and time are set on the new entity before the DTO is mapped onto it.
        Db.Add(Map(dto, new UserOperationLog { UserName = Authenticator.CurrentUser?.UserName, CreateTime = DateTime.Now }));
        await Db.SaveChangesAsync();
    }

    public async Task<PageResult<UserOperationLog>> GetUserOperationLogPageList(UserOperationLogQueryParam query) =>
        Db.Set<UserOperationLog>().Where(l => (string.IsNullOrEmpty(query.UserName) || l.UserName == query.UserName) && (string.IsNullOrEmpty(query.Operation) || l.Operation.Contains(query.Operation)))
            .OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public PageResult<User> GetMemberPageList(UserQuery query) =>
        Db.Set<User>().Where(u => string.IsNullOrEmpty(query.UserName) || u.UserName.Contains(query.UserName)).OrderByDescending(u => u.CreateTime).ToPageResult(query);

    /// <summary>
    /// Unpaged member list, filtered by name substring and ordered by name.
    /// </summary>
    public List<User> GetUserList(string userName) => Db.Set<User>().Where(u => string.IsNullOrEmpty(userName) || u.UserName.Contains(userName)).OrderBy(u => u.UserName).ToList();
    public User GetMember(Guid? userID) => Get<User>(userID);

    public string SaveMember(User user) => Saved(user);

    public string DeleteUser(Guid? userID) => Delete<User>(userID);

    /// <summary>用 Activation 模板给会员重发激活邮件</summary>
    public string ResendActivation(Guid? userID)
    {
        var user = Get<User>(userID);
        if (user == null) return "会员不存在";
        // Render gets the member as the model and the member's email as the recipient. A null
        // result is reported as a missing template.
        var message = MessageTemplateService.Render("Activation", user.Email, user);
        return message == null ? "激活邮件模板不存在" : MessageTemplateService.Send(message);
    }

    public SimpleData<string> GetUserStyle() => new() { Data = Authenticator.CurrentUser?.Style };

    public void UpdateUserStyle(UserStyle userStyle)
    {
        // Sets the style on Authenticator.CurrentUser and then calls SaveChanges; CurrentUser must
        // not be null here.
        Authenticator.CurrentUser.Style = userStyle.Style;
        Db.SaveChanges();
    }
}
