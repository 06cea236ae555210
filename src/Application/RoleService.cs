/*
 * Manages roles, the menus and actions granted to them, and the admin users who hold them.
 * GetRoleAuthorize builds a checked menu tree from RoleMenu and RoleAction rows, and
 * SaveRoleAuthorize writes those rows back from the checked IDs. Membership is read and written
 * through UserRole rows, and DeleteRole refuses while any of those rows remain.
 */
namespace Valrelio.Application;

/// <summary>角色服务</summary>
public class RoleService : BaseService
{
    public PageResult<Role> GetList(RoleQuery query) =>
        Db.Set<Role>().Where(r => string.IsNullOrEmpty(query.RoleName) || r.RoleName.Contains(query.RoleName)).OrderByDescending(r => r.CreateTime).ToPageResult(query);

    public List<Role> GetDeptRoleList(Guid? deptID) => Db.Set<Role>().Where(r => r.DeptID == deptID).OrderByDescending(r => r.CreateTime).ToList();
    public Role GetRole(Guid? roleID) => Get<Role>(roleID);
    public Guid SaveRole(Role role) => (Guid)Save(role);

    /// <summary>仍有管理员持有的角色不能删除</summary>
    public string DeleteRole(Guid? roleID) =>
        Db.Set<UserRole>().Any(ur => ur.RoleID == roleID) ? "该角色下还有用户，不能删除" : Delete<Role>(roleID);

    /// <summary>菜单树，每个菜单下挂它的操作，已授予角色的标为 Checked</summary>
    public List<TreeModel> GetRoleAuthorize(Guid? roleID)
    {
        // Both grant lists are loaded once, so each tree node checks membership in memory.
        var menuIds = Db.Set<RoleMenu>().Where(m => m.RoleID == roleID).Select(m => m.MenuID).ToList();
        var actionIds = Db.Set<RoleAction>().Where(a => a.RoleID == roleID).Select(a => a.ActionID).ToList();
        var actions = Db.Set<MenuAction>().OrderBy(a => a.ActionCode).ToList();
        // Menus go to Tree ordered by Sort, with ID and ParentId as selectors and null as the root
        // parent. Each node lists its own actions first, ordered by ActionCode, followed by its
        // child menus.
        return Tree<Menu, TreeModel>(Db.Set<Menu>().OrderBy(m => m.Sort).ToList(), m => m.ID, m => m.ParentId, null, (m, children) => new TreeModel
        {
            ID = m.ID, Label = m.Title, Checked = menuIds.Contains(m.ID),
            Children = actions.Where(a => a.MenuID == m.ID).Select(a => new TreeModel { ID = a.ID, Label = a.ActionName, IsAction = true, Checked = actionIds.Contains(a.ID) }).Concat(children).ToList()
        });
    }

    public void SaveRoleAuthorize(Guid? roleID, List<Guid> menuIds, List<Guid> actionIds)
    {
        // A null ID list is treated as empty. The new rows read roleID.Value, so roleID must be
        // set whenever IDs are given.
        Replace<RoleMenu>(m => m.RoleID == roleID, (menuIds ?? []).Select(id => new RoleMenu { ID = Guid.NewGuid(), RoleID = roleID.Value, MenuID = id }));
        Replace<RoleAction>(a => a.RoleID == roleID, (actionIds ?? []).Select(id => new RoleAction { ID = Guid.NewGuid(), RoleID = roleID.Value, ActionID = id }));
    }

    public PageResult<AdminUser> GetAdminPageList(Guid? roleID, UserQuery query)
    {
        // This is left as a query so it runs as a subquery inside the user filter instead of being
        // loaded as a list.
        var userIds = Db.Set<UserRole>().Where(ur => ur.RoleID == roleID).Select(ur => ur.UserID);
        return Db.Set<AdminUser>().Where(u => userIds.Contains(u.ID) && (string.IsNullOrEmpty(query.UserName) || u.UserName.Contains(query.UserName)))
            .OrderByDescending(u => u.CreateTime).ToPageResult(query);
    }

    /// <summary>
    /// A null userIds is treated as empty. Each new row gets a fresh GUID and the role's ID.
    /// </summary>
    public void SaveRoleUser(List<Guid> userIds, Guid? roleID) =>
        Replace<UserRole>(ur => ur.RoleID == roleID, (userIds ?? []).Select(id => new UserRole { ID = Guid.NewGuid(), UserID = id, RoleID = roleID.Value }));
}
