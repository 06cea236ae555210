/*
 * Serves departments as a flat list, as a tree of DeptEx and as a tree of label/value options.
 * Both trees are built by Tree from the Sort-ordered list with a null ParentID as the root, and
 * deletion is refused while a department has children or users.
 */
namespace Valrelio.Application;

/// <summary>部门服务</summary>
public class DeptService : BaseService
{
    public List<DeptEx> GetTreeList() => Tree<Dept, DeptEx>(GetDeptList(), d => d.ID, d => d.ParentID, null, (d, children) => Map(d, new DeptEx { Children = children }));

    public List<DeptOption> GetOptionList() =>
        Tree<Dept, DeptOption>(GetDeptList(), d => d.ID, d => d.ParentID, null, (d, children) => new DeptOption { Value = d.ID, Label = d.DeptName, Children = children });

    public List<Dept> GetDeptList() => Db.Set<Dept>().OrderBy(d => d.Sort).ToList();
    public Dept GetDept(Guid? id) => Get<Dept>(id);
    public Guid? SaveDept(Guid? id, DeptInputDto model) => (Guid)Save(Map(model, Get<Dept>(id) ?? new Dept()));

    /// <summary>有下级部门或有用户的部门不能删除</summary>
    public string DelDept(Guid? id) =>
        Db.Set<Dept>().Any(d => d.ParentID == id) ? "存在下级部门，不能删除"
        : Db.Set<AdminUser>().Any(u => u.DeptID == id) ? "部门下还有用户，不能删除"
        : Delete<Dept>(id);
}
