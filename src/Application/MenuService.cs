/*
 * One Menu table serves two sets of endpoints: the menu methods, and the route methods, which are
 * thin wrappers that map Menu rows to RouteDto and back. ParentId gives the hierarchy, with null
 * meaning top level. Sort gives the order among siblings, and Move rewrites it as 0..n-1. MenuCode
 * is a string path in which each level adds two digits.
 */
namespace Valrelio.Application;

/// <summary>菜单服务：旧版按 MenuCode 管理菜单，新版按 ID 管理同一张表中的路由</summary>
public class MenuService : BaseService, IMenuService
{
    /// <summary>
    /// A null or empty title lists every menu. Otherwise Title is matched as a substring. Rows are
    /// ordered by Sort.
    /// </summary>
    IQueryable<Menu> Filter(string title) => Db.Set<Menu>().Where(m => string.IsNullOrEmpty(title) || m.Title.Contains(title)).OrderBy(m => m.Sort);

    public PageResult<Menu> GetMenuPageList(MenuQuery query) => Filter(query.Title).ToPageResult(query);
    public PageResult<RouteDto> GetRoutePageList(RouteQuery query) => Filter(query.Title).Select(m => new RouteDto { ID = m.ID, ParentId = m.ParentId, Name = m.Name, Title = m.Title, Path = m.Path, Component = m.Component, Icon = m.Icon, Sort = m.Sort, Hidden = m.Hidden }).ToPageResult(query);
    public List<Menu> GetMainMenu() => Db.Set<Menu>().Where(m => m.ParentId == null).OrderBy(m => m.Sort).ToList();
    public List<RouteDto> GetMainRoute() => GetMainMenu().Select(m => Map(m, new RouteDto())).ToList();

    /// <summary>父菜单编码下一个空闲的子编码：父编码加两位序号</summary>
    public string GetMenuCode(string parentCode)
    {
        parentCode ??= "";
        var used = Db.Set<Menu>().Where(m => m.MenuCode.StartsWith(parentCode) && m.MenuCode.Length == parentCode.Length + 2).Select(m => m.MenuCode).ToList();
        // Only codes exactly one level below the parent are read, and a suffix that does not parse
        // counts as 0. Example: parent "01" with children "0101" and "0103" gives a maximum of 3,
        // so the result is "0104". With no children, DefaultIfEmpty yields 0 and the result is
        // "0101".
        return parentCode + (used.Select(c => int.TryParse(c[parentCode.Length..], out var n) ? n : 0).DefaultIfEmpty().Max() + 1).ToString("D2");
    }

    public Menu GetMenu(Guid? menuID) => Get<Menu>(menuID);
    public RouteDto GetRoute(Guid? routeID) => Get<Menu>(routeID) is { } m ? Map(m, new RouteDto()) : null;

    public string SaveMenu(Menu model) => Saved(model);

    /// <summary>保存路由；新路由按父菜单编码取下一个编码</summary>
    public string SaveRoute(RouteDto model)
    {
        var menu = Map(model, Get<Menu>(model.ID) ?? new Menu());
        // A code is assigned only when the menu has none, so editing keeps the existing code. A
        // missing parent, or one without a code, gives a two-digit top-level code.
        menu.MenuCode ??= GetMenuCode(Get<Menu>(model.ParentId)?.MenuCode);
        return SaveMenu(menu);
    }

    /// <summary>
    /// Deletion is refused while any menu names this one as its parent.
    /// </summary>
    public string DelMenu(Guid? menuID) => Db.Set<Menu>().Any(m => m.ParentId == menuID) ? "存在子菜单，不能删除" : Delete<Menu>(menuID);
    public string DelRoute(Guid? routeID) => DelMenu(routeID);

    public string ChangePosition(string menuCode, string direction)
    {
        var menu = Db.Set<Menu>().FirstOrDefault(m => m.MenuCode == menuCode);
        return menu == null ? "菜单不存在" : Move(menu.ID, menu.ParentId, direction);
    }

    public string NewChangePosition(Guid? routeID, Guid? parentId, string direction) => Move(routeID, parentId, direction);

    /// <summary>在同级菜单中上移（up）或下移（down）一位，并把同级的 Sort 重排为连续序号</summary>
    string Move(Guid? id, Guid? parentId, string direction)
    {
        // CreateTime breaks ties between equal Sort values, so siblings with duplicate Sort still
        // get a stable order.
        var siblings = Db.Set<Menu>().Where(m => m.ParentId == parentId).OrderBy(m => m.Sort).ThenBy(m => m.CreateTime).ToList();
        int i = siblings.FindIndex(m => m.ID == id), j = direction == "up" ? i - 1 : i + 1;
        if (i < 0) return "菜单不存在";
        // Moving the first sibling up, or the last one down, is refused without saving.
        if (j < 0 || j >= siblings.Count) return "已无法移动";
        (siblings[i], siblings[j]) = (siblings[j], siblings[i]);
        // Every sibling is renumbered 0..n-1, which also clears gaps and duplicates left in Sort.
        // Example: Sort values 0, 5, 5 become 0, 1, 2 after the swap.
        for (int k = 0; k < siblings.Count; k++) siblings[k].Sort = k;
        Db.SaveChanges();
        return "";
    }

    public List<MenuNode> GetBKMenuNodes(bool includeHidden) =>
        Tree<Menu, MenuNode>(GetMenus(includeHidden), m => m.ID, m => m.ParentId, null, (m, children) => Map(m, new MenuNode { Children = children }));

    public List<RouteNode> GetRouteNav(bool includeHidden) =>
        Tree<Menu, RouteNode>(GetMenus(includeHidden), m => m.ID, m => m.ParentId, null, (m, children) => Map(m, new RouteNode { Children = children }));

    List<Menu> GetMenus(bool includeHidden) => Db.Set<Menu>().Where(m => includeHidden || !m.Hidden).OrderBy(m => m.Sort).ToList();

    /// <summary>
    /// The new code is the current maximum plus one. The nullable cast makes an empty table give 1
    /// instead of throwing.
    /// </summary>
    public int GetNewActionCode() => (Db.Set<MenuAction>().Max(a => (int?)a.ActionCode) ?? 0) + 1;

    /// <summary>路由中有 id 时更新该操作，否则新增</summary>
    public Guid? SaveMenuAction(Guid? id, MenuActionInputDto model) => (Guid)Save(Map(model, Get<MenuAction>(id) ?? new MenuAction()));

    public List<MenuAction> GetMenuActionList(Guid? menuID) => Db.Set<MenuAction>().Where(a => a.MenuID == menuID).OrderBy(a => a.ActionCode).ToList();
    public List<MenuAction> GetRouteActionList(Guid? routeID) => GetMenuActionList(routeID);
    public string DelMenuAction(Guid? actionID) => Delete<MenuAction>(actionID);
}
