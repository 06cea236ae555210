/*
 * Defines the back-office security and messaging model: admin users and front-end members, roles
 * linked to users, menus and actions, departments, operation logs, SMTP mailboxes and message
 * templates. Roles are granted through three join types, UserRole, RoleMenu and RoleAction, each
 * holding a pair of Guids under its own key. Menus, routes and departments form trees through a
 * nullable parent ID. Their Node or Ex types add a Children list of the same type, so a whole tree
 * can be returned at once. Menus carry both a MenuCode and route fields, so the two sort requests
 * address the rows either by code or by ID and parent.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>后台管理员；SalerType 大于 0 表示业务员及其类别</summary>
public class AdminUser
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string RealName { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// DeptID is nullable, so a user can belong to no department.
    /// </summary>
    public Guid? DeptID { get; set; }
    public int SalerType { get; set; }
    public string Style { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Exposes ID, UserName and RealName only, leaving out Email, DeptID, SalerType and Style.
/// </summary>
public class AdminUserOutputDto
{
    public Guid ID { get; set; }
    public string UserName { get; set; }
    public string RealName { get; set; }
}

public class UserQuery : PageQuery
{
    public string UserName { get; set; }
    public Guid? DeptID { get; set; }
}

/// <summary>会员（前台注册用户）</summary>
public class User
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    /// <summary>
    /// IsActivated defaults to false, so a new member stays inactive until it is set.
    /// </summary>
    public bool IsActivated { get; set; }
    public DateTime CreateTime { get; set; }
}

public class UserStyle { public string Style { get; set; } }
/// <summary>
/// Wraps a single value of any type T under a Data property.
/// </summary>
public class SimpleData<T> { public T Data { get; set; } }

public class UserOperationLog
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string Operation { get; set; }
    public string Url { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Carries only Operation and Url. The log's UserName and CreateTime are not part of the input.
/// </summary>
public class AddUserOperationLogDto
{
    public string Operation { get; set; }
    public string Url { get; set; }
}

public class UserOperationLogQueryParam : PageQuery
{
    public string UserName { get; set; }
    public string Operation { get; set; }
}

public class Role
{
    [Key] public Guid ID { get; set; }
    public string RoleName { get; set; }
    public Guid? DeptID { get; set; }
    public string Remark { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>角色及持有它的管理员</summary>
public class RoleEx : Role { public List<Guid> UserIds { get; set; } }

public class RoleQuery : PageQuery { public string RoleName { get; set; } }

/// <summary>
/// Each join row has its own Guid key besides the pair, so nothing in these types stops the same
/// pair from being stored twice.
/// </summary>
public class UserRole { [Key] public Guid ID { get; set; } public Guid UserID { get; set; } public Guid RoleID { get; set; } }
public class RoleMenu { [Key] public Guid ID { get; set; } public Guid RoleID { get; set; } public Guid MenuID { get; set; } }
public class RoleAction { [Key] public Guid ID { get; set; } public Guid RoleID { get; set; } public Guid ActionID { get; set; } }

public class RoleAuthorizeInputDto
{
    public Guid? RoleID { get; set; }
    /// <summary>
    /// MenuIds and ActionIds are not initialised, so they stay null unless a caller assigns them,
    /// unlike the DTOs that start with new().
    /// </summary>
    public List<Guid> MenuIds { get; set; }
    public List<Guid> ActionIds { get; set; }
}

public class RoleUserInputDto
{
    public Guid? RoleID { get; set; }
    public List<Guid> UserIds { get; set; }
}

/// <summary>权限树节点：菜单或菜单下的操作，Checked 表示已授予角色</summary>
public class TreeModel
{
    public Guid ID { get; set; }
    public string Label { get; set; }
    public bool IsAction { get; set; }
    public bool Checked { get; set; }
    /// <summary>
    /// Children is null until assigned, and a leaf can keep it null.
    /// </summary>
    public List<TreeModel> Children { get; set; }
}

/// <summary>菜单（旧版按 MenuCode 管理，新版作为路由 RouteDto 按 ID 管理，同一张表）</summary>
public class Menu
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// A null ParentId leaves a menu with no parent.
    /// </summary>
    public Guid? ParentId { get; set; }
    public string MenuCode { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Path { get; set; }
    public string Component { get; set; }
    public string Icon { get; set; }
    public int Sort { get; set; }
    public bool Hidden { get; set; }
    public DateTime CreateTime { get; set; }
}

public class MenuNode : Menu { public List<MenuNode> Children { get; set; } }

public class MenuQuery : PageQuery { public string Title { get; set; } }

/// <summary>
/// Has the Menu fields minus MenuCode and CreateTime, so converting a Menu to this shape drops
/// those two.
/// </summary>
public class RouteDto
{
    public Guid ID { get; set; }
    public Guid? ParentId { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Path { get; set; }
    public string Component { get; set; }
    public string Icon { get; set; }
    public int Sort { get; set; }
    public bool Hidden { get; set; }
}

public class RouteNode : RouteDto { public List<RouteNode> Children { get; set; } }

public class RouteQuery : PageQuery { public string Title { get; set; } }

public class MenuAction
{
    [Key] public Guid ID { get; set; }
    public Guid? MenuID { get; set; }
    /// <summary>
    /// ActionCode is an int, and MenuID is nullable, so an action can exist with no menu.
    /// </summary>
    public int ActionCode { get; set; }
    public string ActionName { get; set; }
    public DateTime CreateTime { get; set; }
}

public class Dept
{
    [Key] public Guid ID { get; set; }
    public Guid? ParentID { get; set; }
    public string DeptName { get; set; }
    public int Sort { get; set; }
    public DateTime CreateTime { get; set; }
}

public class DeptEx : Dept { public List<DeptEx> Children { get; set; } }

public class DeptOption
{
    public Guid Value { get; set; }
    public string Label { get; set; }
    /// <summary>
    /// Children nests the same shape and is null until assigned.
    /// </summary>
    public List<DeptOption> Children { get; set; }
}

public class DeptInputDto
{
    public Guid? ParentID { get; set; }
    public string DeptName { get; set; }
    public int Sort { get; set; }
}

/// <summary>发信邮箱（SMTP 账户），Enabled 的那个用于发送</summary>
public class Mailbox
{
    [Key] public Guid ID { get; set; }
    public string Host { get; set; }
    public int Port { get; set; }
    /// <summary>
    /// Port and EnableSsl are kept per mailbox, so each account carries its own connection
    /// settings.
    /// </summary>
    public bool EnableSsl { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Address { get; set; }
    /// <summary>
    /// Enabled is a per-row flag, so nothing in this type limits how many mailboxes have it set.
    /// </summary>
    public bool Enabled { get; set; }
    public DateTime CreateTime { get; set; }
}

public class MailboxQuery : PageQuery { public string Address { get; set; } }

/// <summary>消息模板：Body 与 Subject 中的 {Field} 由数据的同名属性替换</summary>
public class MessageTemplate
{
    [Key] public Guid ID { get; set; }
    public string Code { get; set; }
    public string Subject { get; set; }
    /// <summary>
    /// A Body of "Hello {UserName}", rendered with data whose UserName is "admin", gives "Hello
    /// admin".
    /// </summary>
    public string Body { get; set; }
    public DateTime CreateTime { get; set; }
}

public class MsgTemplateInputDto
{
    public string Code { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
}

public class MessageTemplateQuery : PageQuery { public string Code { get; set; } }

/// <summary>由模板渲染出的待发消息</summary>
public class TemplateMessage
{
    /// <summary>
    /// To is a single string.
    /// </summary>
    public string To { get; set; }
    public string Subject { get; set; }
    public string Body { get; set; }
}

public class MenuSortInputDto { public string MenuCode { get; set; } public string Direction { get; set; } }
/// <summary>
/// Both IDs are nullable, and Direction is free text.
/// </summary>
public class RouteSortInputDto { public Guid? RouteID { get; set; } public Guid? ParentId { get; set; } public string Direction { get; set; } }
public class MenuActionInputDto { public Guid? MenuID { get; set; } public int ActionCode { get; set; } public string ActionName { get; set; } }
