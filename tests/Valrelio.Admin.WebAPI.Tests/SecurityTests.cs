/*
 * Exercises the admin endpoints for users, departments, roles, menus and routes, operation logs,
 * member accounts, message templates and mailboxes through the shared `api` fixture. Most tests
 * create records, read them back through list, detail and tree endpoints, and then delete them.
 * Several tests check that a delete is refused while dependent records exist, so the order of the
 * deletes matters. Role tests change the roles of `ApiFixture.Admin`, the user the fixture's
 * client acts as, and remove them again before the end. `SaveRoute` creates a route and finds its
 * ID again by title.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class SecurityTests(ApiFixture api)
{
    [Fact]
    public async Task Admin_users_are_saved_listed_shown_and_deleted()
    {
        var dept = await api.Post<Guid>("api/Dept/SaveDept", new { DeptName = "销售部" });
        var id = await api.Post<Guid>("api/User/SaveAdmin", new { UserName = "zhang", RealName = "张三", DeptID = dept, SalerType = 2 });
        // Saving with an existing `ID` updates the user rather than creating a second one, so the
        // list below finds a single "zhang".
        await api.Post<Guid>("api/User/SaveAdmin", new { ID = id, UserName = "zhang", RealName = "张三丰", DeptID = dept, SalerType = 2 });
        Assert.Equal("张三丰", Assert.Single((await api.Get<PageResult<AdminUser>>($"api/User/GetAdminList?UserName=zhang&DeptID={dept}")).ResultList).RealName);
        Assert.Equal("zhang", (await api.Get<AdminUser>($"api/User/GetAdmin?userID={id}")).UserName);
        Assert.Equal("zhang", Assert.Single(await api.Get<List<AdminUserOutputDto>>($"api/User/GetDeptUserList?deptID={dept}")).UserName);
        Assert.Contains(await api.Get<List<AdminUser>>("api/User/GetSalersList"), u => u.ID == id);
        // The saler list without `type` includes every saler type. With `type` it returns only
        // salers of that type, which includes this type-2 user and leaves it out for type 1.
        Assert.Contains(await api.Get<List<AdminUser>>("api/User/GetSalersList?type=2"), u => u.ID == id);
        Assert.DoesNotContain(await api.Get<List<AdminUser>>("api/User/GetSalersList?type=1"), u => u.ID == id);
        // The department still has a user, so the delete is refused. It succeeds once the user is
        // deleted below.
        Assert.Equal("部门下还有用户，不能删除", await api.Delete($"api/Dept/DelDept/{dept}"));
        Assert.Equal("", await api.Delete($"api/User/DeleteAdminUser/{id}"));
        // A second delete of the same user reports that the record does not exist.
        Assert.Equal("记录不存在", await api.Delete($"api/User/DeleteAdminUser/{id}"));
        Assert.Equal("", await api.Delete($"api/Dept/DelDept/{dept}"));
    }

    [Fact]
    public async Task Saler_sees_the_companies_assigned_to_him()
    {
        // Only the company whose saler is the fixture's admin should appear in that admin's own
        // company list.
        api.Db(db => db.Add(new Company { ID = Guid.NewGuid(), CompanyName = "华强电子", SalerID = ApiFixture.Admin }));
        api.Db(db => db.Add(new Company { ID = Guid.NewGuid(), CompanyName = "别人的客户", SalerID = Guid.NewGuid() }));
        var companies = await api.Get<List<Company>>("api/User/GetSalerCompanyList");
        Assert.Contains(companies, c => c.CompanyName == "华强电子");
        Assert.DoesNotContain(companies, c => c.CompanyName == "别人的客户");
    }

    [Fact]
    public async Task Roles_grant_menus_and_actions_to_their_admins()
    {
        var menu = await SaveRoute("权限菜单", null);
        // `GetNewActionCode` is fetched fresh before each save, so each of the two actions gets
        // its own code.
        var action = await api.Post<Guid>("api/Menu/SaveMenuAction", new { MenuID = menu, ActionCode = await api.Get<int>("api/Menu/GetNewActionCode"), ActionName = "导出" });
        var other = await api.Post<Guid>("api/Menu/SaveMenuAction", new { MenuID = menu, ActionCode = await api.Get<int>("api/Menu/GetNewActionCode"), ActionName = "删除" });
        var role = await api.Post<Guid>("api/Role/SaveRole", new { RoleName = "运营" });
        // The role is granted the menu and only the first action, so the tree below shows the menu
        // and that action checked, and the second action unchecked.
        await api.Post<string>("api/Role/SaveRoleAuthorize", new { RoleID = role, MenuIds = new[] { menu }, ActionIds = new[] { action } });
        var node = (await api.Get<List<TreeModel>>($"api/Role/GetRoleAuthorize?roleID={role}")).Single(n => n.ID == menu);
        Assert.True(node.Checked);
        Assert.True(node.Children.Single(c => c.ID == action).Checked);
        Assert.False(node.Children.Single(c => c.ID == other).Checked);

        // Assigns the role to the fixture's admin. The next checks therefore see exactly that one
        // action as granted to the current user.
        Assert.Equal("", await api.Post<string>($"api/User/SaveUserRole?userID={ApiFixture.Admin}", new[] { role }));
        Assert.Contains(ApiFixture.Admin, (await api.Get<List<RoleEx>>("api/User/GetRoleList")).Single(r => r.ID == role).UserIds);
        Assert.Equal([action], await api.Get<List<Guid?>>("api/User/GetUserActionAuthorize"));
        Assert.True(await api.Get<bool>($"api/User/CheckUserActionAuthorize?actionId={action}"));
        Assert.False(await api.Get<bool>($"api/User/CheckUserActionAuthorize?actionId={other}"));
        // A role that still has users cannot be deleted. The steps below remove the admin from the
        // role before the delete succeeds.
        Assert.Equal("该角色下还有用户，不能删除", await api.Delete($"api/Role/DeleteRole/{role}"));

        // Saving an empty user list clears the role's users, and saving the list again restores
        // the admin.
        await api.Post<string>("api/Role/SaveRoleUser", new { RoleID = role, UserIds = Array.Empty<Guid>() });
        Assert.Empty((await api.Get<PageResult<AdminUser>>($"api/Role/GetAdminPageList?roleID={role}")).ResultList);
        await api.Post<string>("api/Role/SaveRoleUser", new { RoleID = role, UserIds = new[] { ApiFixture.Admin } });
        Assert.Equal("admin", Assert.Single((await api.Get<PageResult<AdminUser>>($"api/Role/GetAdminPageList?roleID={role}")).ResultList).UserName);
        // Removing every role from the admin leaves no granted actions, which the next check shows
        // and which lets the role be deleted.
        await api.Post<string>($"api/User/SaveUserRole?userID={ApiFixture.Admin}", Array.Empty<Guid>());
        Assert.Empty(await api.Get<List<Guid?>>("api/User/GetUserActionAuthorize"));
        Assert.Equal("", await api.Delete($"api/Role/DeleteRole/{role}"));
        Assert.Equal("", await api.Delete($"api/Menu/DelMenuAction/{other}"));
        // After the second action is deleted, only the first remains on the route.
        Assert.Single(await api.Get<List<MenuAction>>($"api/Menu/GetRouteActionList?routeID={menu}"));
    }

    [Fact]
    public async Task Roles_are_paged_by_name_and_listed_by_department()
    {
        // The department ID is a fresh Guid with no saved department, and the role is still listed
        // under it.
        var dept = Guid.NewGuid();
        var role = await api.Post<Guid>("api/Role/SaveRole", new { RoleName = "采购专员", DeptID = dept });
        Assert.Equal(role, Assert.Single((await api.Get<PageResult<Role>>("api/Role/GetList?RoleName=采购专员")).ResultList).ID);
        Assert.Equal(role, Assert.Single(await api.Get<List<Role>>($"api/Role/GetDeptRoleList?deptID={dept}")).ID);
        Assert.Equal("采购专员", (await api.Get<Role>($"api/Role/GetRole?roleID={role}")).RoleName);
    }

    [Fact]
    public async Task Admin_front_end_operations_are_logged_and_style_is_kept()
    {
        Assert.True(await api.Post<bool>("api/User/AddUserOperationLog", new { Operation = "打开订单页", Url = "/order" }));
        var log = Assert.Single((await api.Get<PageResult<UserOperationLog>>("api/User/GetUserOperationLogPageList?Operation=打开订单页")).ResultList);
        // The log entry records the calling admin's user name, not one taken from the request
        // body.
        Assert.Equal("admin", log.UserName);
        await api.Post<string>("api/User/UpdateUserStyle", new { Style = "dark" });
        Assert.Equal("dark", (await api.Get<SimpleData<string>>("api/User/GetUserStyle")).Data);
    }

    [Fact]
    public async Task Members_are_managed_and_activation_mail_needs_template_and_mailbox()
    {
        // A random eight-character suffix keeps the member name unique across runs on the shared
        // database.
        var name = "m" + Guid.NewGuid().ToString("N")[..8];
        Assert.Equal("", await api.Post<string>("api/User/SaveMember", new { UserName = name, Email = name + "@example.com" }));
        var id = Assert.Single((await api.Get<PageResult<User>>($"api/User/GetMemberList?UserName={name}")).ResultList).ID;
        Assert.Equal(id, Assert.Single(await api.Get<List<User>>($"api/User/GetUserList?UserName={name}")).ID);
        Assert.Equal(name, (await api.Get<User>($"api/User/GetMember?userID={id}")).UserName);

        // Activation mail needs both the "Activation" template and an enabled mailbox. This call
        // fails on the missing template, and the call after the template is saved fails on the
        // missing mailbox.
        Assert.Equal("激活邮件模板不存在", await api.Post<string>($"api/User/ResendActivation?userID={id}", null));
        await api.Post<string>("api/MessageTemplate/SaveMessageTemplate", new { Code = "Activation", Subject = "Activate {UserName}", Body = "Hi" });
        var template = Assert.Single((await api.Get<PageResult<MessageTemplate>>("api/MessageTemplate/GetMessageTemplateList?Code=Activation")).ResultList);
        // Saving with the template ID in the route updates the existing template, so its body
        // becomes "Hello {UserName}".
        await api.Post<string>($"api/MessageTemplate/SaveMessageTemplate/{template.ID}", new { Code = "Activation", Subject = "Activate {UserName}", Body = "Hello {UserName}" });
        Assert.Equal("Hello {UserName}", (await api.Get<MessageTemplate>($"api/MessageTemplate/GetMessageTemplateDetail?templateID={template.ID}")).Body);
        Assert.Equal("没有可用的发信邮箱", await api.Post<string>($"api/User/ResendActivation?userID={id}", null));

        Assert.Equal("", await api.Post<string>("api/Mailbox/SaveMailbox", new { Host = "127.0.0.1", Port = 2525, Address = "shop@example.com", Enabled = true }));
        var box = Assert.Single((await api.Get<PageResult<Mailbox>>("api/Mailbox/GetPageList?Address=shop@")).ResultList);
        Assert.Equal(2525, (await api.Get<Mailbox>($"api/Mailbox/GetMailbox?id={box.ID}")).Port);
        Assert.Equal("", await api.Post<string>($"api/User/ResendActivation?userID={id}", null));
        // The short delay lets the sent message reach the SMTP log file before it is read.
        await Task.Delay(300);
        // The subject in the log has `{UserName}` replaced by the member's name.
        Assert.Contains($"Subject: Activate {name}", File.ReadAllText(Path.Combine(Path.GetTempPath(), "valrelio-smtp.log")));

        Assert.Equal("", await api.Delete($"api/Mailbox/DeleteMailbox/{box.ID}"));
        Assert.Equal("", await api.Delete($"api/MessageTemplate/DelMessageTemplate/{template.ID}"));
        Assert.Equal("", await api.Delete($"api/User/DeleteUser/{id}"));
    }

    [Fact]
    public async Task Menus_get_codes_move_among_siblings_and_form_trees()
    {
        var top = await SaveRoute("系统", null);
        var code = (await api.Get<Menu>($"api/Menu/GetMenu?menuID={top}")).MenuCode;
        // The next child code is the parent's code plus a two-digit sequence. For example, with
        // parent code C the first child is C01, and after C01 is saved the next is C02.
        Assert.Equal(code + "01", await api.Get<string>($"api/Menu/GetMenuCode?parentCode={code}"));
        Assert.Equal("", await api.Post<string>("api/Menu/SaveMenu", new { ParentId = top, MenuCode = code + "01", Title = "用户" }));
        Assert.Equal(code + "02", await api.Get<string>($"api/Menu/GetMenuCode?parentCode={code}"));
        // The route saved here takes the next free code, C02, after the "用户" menu that already
        // holds C01.
        var roles = await SaveRoute("角色", top);
        Assert.Equal(code + "02", (await api.Get<Menu>($"api/Menu/GetMenu?menuID={roles}")).MenuCode);
        Assert.Equal("角色", (await api.Get<RouteDto>($"api/Menu/GetRoute?routeID={roles}")).Title);
        var users = Assert.Single((await api.Get<PageResult<Menu>>("api/Menu/GetMenuList?Title=用户")).ResultList);

        // The first sibling cannot move up. Moving it down swaps it with the second, so the order
        // becomes "角色", "用户".
        Assert.Equal("已无法移动", await api.Post<string>("api/Menu/ChangePosition", new { MenuCode = code + "01", Direction = "up" }));
        Assert.Equal("", await api.Post<string>("api/Menu/ChangePosition", new { MenuCode = code + "01", Direction = "down" }));
        Assert.Equal(["角色", "用户"], (await api.Get<List<MenuNode>>("api/Menu/GetMenuNodes")).Single(n => n.ID == top).Children.Select(c => c.Title));
        // `NewChangePosition` moves a route by ID inside its parent, and moving "用户" up restores
        // the first order.
        Assert.Equal("", await api.Post<string>("api/Menu/NewChangePosition", new { RouteID = users.ID, ParentId = top, Direction = "up" }));
        Assert.Equal(["用户", "角色"], (await api.Get<List<RouteNode>>("api/Menu/GetRouteNav")).Single(n => n.ID == top).Children.Select(c => c.Title));

        Assert.Contains(await api.Get<List<Menu>>("api/Menu/GetMainMenu"), m => m.ID == top);
        Assert.Contains(await api.Get<List<RouteDto>>("api/Menu/GetMainRoute"), m => m.ID == top);
        await api.Post<Guid>($"api/Menu/SaveMenuAction", new { MenuID = users.ID, ActionCode = 1, ActionName = "查看" });
        var action = Assert.Single(await api.Get<List<MenuAction>>($"api/Menu/GetMenuActionList?menuID={users.ID}"));
        await api.Post<Guid>($"api/Menu/SaveMenuAction/{action.ID}", new { MenuID = users.ID, ActionCode = 1, ActionName = "浏览" });
        Assert.Equal("浏览", Assert.Single(await api.Get<List<MenuAction>>($"api/Menu/GetMenuActionList?menuID={users.ID}")).ActionName);
        // A route that still has child menus cannot be deleted. The child menu itself can be
        // deleted even though it has an action.
        Assert.Equal("存在子菜单，不能删除", await api.Delete($"api/Menu/DelRoute/{top}"));
        Assert.Equal("", await api.Delete($"api/Menu/DelMenu/{users.ID}"));
    }

    [Fact]
    public async Task Departments_form_a_tree_and_a_parent_is_not_deleted()
    {
        var parent = await api.Post<Guid>("api/Dept/SaveDept", new { DeptName = "总部" });
        var child = await api.Post<Guid>("api/Dept/SaveDept", new { DeptName = "技术", ParentID = parent });
        // Saving with the child's ID in the route renames it, so the tree and the option list both
        // show the new name.
        await api.Post<Guid>($"api/Dept/SaveDept/{child}", new { DeptName = "技术部", ParentID = parent });
        Assert.Equal("技术部", Assert.Single((await api.Get<List<DeptEx>>("api/Dept/GetTreeList")).Single(d => d.ID == parent).Children).DeptName);
        Assert.Equal("技术部", Assert.Single((await api.Get<List<DeptOption>>("api/Dept/GetOptionList")).Single(d => d.Value == parent).Children).Label);
        Assert.Contains(await api.Get<List<Dept>>("api/Dept/GetDeptList"), d => d.ID == child);
        Assert.Equal(parent, (await api.Get<Dept>($"api/Dept/GetDept?id={child}")).ParentID);
        // A department with a child cannot be deleted, while the child itself can.
        Assert.Equal("存在下级部门，不能删除", await api.Delete($"api/Dept/DelDept/{parent}"));
        Assert.Equal("", await api.Delete($"api/Dept/DelDept/{child}"));
    }

    /// <summary>
    /// Creates a route and finds its ID again by title. `Assert.Single` fails if any other route
    /// with the same title already exists, so titles must be unique in the shared database.
    /// </summary>
    async Task<Guid> SaveRoute(string title, Guid? parent)
    {
        Assert.Equal("", await api.Post<string>("api/Menu/SaveRoute", new { Title = title, ParentId = parent, Name = title }));
        return Assert.Single((await api.Get<PageResult<RouteDto>>($"api/Menu/GetRouteList?Title={title}")).ResultList).ID;
    }
}
