/*
 * Base class for the application services. Db, Authenticator and HttpContextAccessor are set by
 * property injection, and the generic helpers read each entity's key column from the EF model. Get
 * and Delete go through KeyOf, so callers may pass an int, a Guid or its string form, while Save
 * decides between insert and update from the key. Map copies properties by name between DTOs and
 * entities, and ReadSheet and Import turn an uploaded sheet into typed rows.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;
using MiniExcelLibs;

namespace Valrelio.Application;

/// <summary>服务基类：属性注入的数据库、认证和请求上下文，以及各服务共用的增删查帮助方法</summary>
public class BaseService
{
    public ValrelioDbContext Db { get; set; }
    public AdminAuthenticator Authenticator { get; set; }
    public IHttpContextAccessor HttpContextAccessor { get; set; }

    /// <summary>把传入的 id 转成实体主键的类型（如字符串形式的 Guid）</summary>
    object KeyOf<T>(object id)
    {
        // Only the first key property is read, so the helpers assume a single-column key.
        var type = Db.Model.FindEntityType(typeof(T)).FindPrimaryKey().Properties[0].ClrType;
        if (id == null || type.IsInstanceOfType(id)) return id;
        var text = id.ToString();
        // An empty string means no id. Other text goes through the type converter, so "42" becomes
        // int 42 for an int key, and text that cannot be converted throws.
        return string.IsNullOrEmpty(text) ? null : TypeDescriptor.GetConverter(type).ConvertFromInvariantString(text);
    }

    /// <summary>按主键取一条记录，不存在或 id 为空时返回 null</summary>
    public T Get<T>(object id) where T : class
    {
        var key = KeyOf<T>(id);
        return key == null ? null : Db.Find<T>(key);
    }

    /// <summary>主键为空或记录不存在则新增（Guid 主键自动生成），否则更新；返回主键</summary>
    public object Save<T>(T entity) where T : class
    {
        var key = Db.Model.FindEntityType(typeof(T)).FindPrimaryKey().Properties[0].PropertyInfo;
        var value = key.GetValue(entity);
        // null, "", a boxed int 0 and Guid.Empty all count as no key, which sends the entity down
        // the insert path. A key with no stored row is inserted too.
        var existing = value is null or "" or 0 || Guid.Empty.Equals(value) ? null : Db.Find<T>(value);
        var created = typeof(T).GetProperty("CreateTime");
        if (existing == null)
        {
            // Only Guid keys are generated here. An int key left at 0 is filled by the database on
            // SaveChanges, and the last line reads it back.
            if (Guid.Empty.Equals(value)) key.SetValue(entity, Guid.NewGuid());
            // CreateTime is stamped only on insert, and only when it is null or default(DateTime).
            if (created != null && created.GetValue(entity) is null or DateTime { Ticks: 0 }) created.SetValue(entity, DateTime.Now);
            Db.Add(entity);
        }
        else
        {
            Db.Entry(existing).CurrentValues.SetValues(entity);
            // SetValues copies every property of entity onto the tracked row, including a default
            // CreateTime. Marking that property unmodified keeps the stored creation time.
            if (created != null) Db.Entry(existing).Property(created.Name).IsModified = false;
        }
        Db.SaveChanges();
        return key.GetValue(entity);
    }

    /// <summary>保存（新增或更新）后返回 ""</summary>
    public string Saved<T>(T entity) where T : class
    {
        Save(entity);
        return "";
    }

    /// <summary>按主键删除；记录不存在时返回提示</summary>
    public string Delete<T>(object id) where T : class
    {
        var entity = Get<T>(id);
        if (entity == null) return "记录不存在";
        Db.Remove(entity);
        Db.SaveChanges();
        return "";
    }

    /// <summary>按主键批量删除，不存在的主键略过</summary>
    public string DeleteAll<T>(System.Collections.IEnumerable ids) where T : class
    {
        // Each id goes through Get, so null, empty and unknown ids are skipped instead of failing.
        // A single SaveChanges removes all the rows found.
        Db.RemoveRange((ids ?? Array.Empty<object>()).Cast<object>().Select(Get<T>).Where(e => e != null).ToList());
        Db.SaveChanges();
        return "";
    }

    /// <summary>把 source 中同名、类型相容的属性值复制到 target，返回 target</summary>
    public static T Map<T>(object source, T target)
    {
        foreach (var from in source.GetType().GetProperties())
        {
            var to = typeof(T).GetProperty(from.Name);
            // Unmatched names, read-only targets and incompatible types are skipped silently.
            // Reference values are assigned as they are, so a copied list is shared by source and
            // target.
            if (to != null && to.CanWrite && to.PropertyType.IsAssignableFrom(from.PropertyType)) to.SetValue(target, from.GetValue(source));
        }
        return target;
    }

    /// <summary>把一页实体逐条复制为输出类型</summary>
    public static PageResult<TOut> MapPage<T, TOut>(PageResult<T> page) where TOut : new() =>
        new() { TotalCount = page.TotalCount, ResultList = page.ResultList.Select(r => Map(r, new TOut())).ToList() };

    /// <summary>按父子关系把平铺的行组成树，make 用一行和它的子节点造出节点</summary>
    public static List<TNode> Tree<TItem, TNode>(IEnumerable<TItem> items, Func<TItem, Guid> id, Func<TItem, Guid?> parent, Guid? root, Func<TItem, List<TNode>, TNode> make) =>
        items.Where(i => parent(i) == root).Select(i => make(i, Tree(items, id, parent, id(i), make))).ToList();

    /// <summary>删除满足条件的旧行，换成新行</summary>
    public void Replace<T>(Expression<Func<T, bool>> old, IEnumerable<T> rows) where T : class
    {
        // The removal and the additions are committed by a single SaveChanges.
        Db.RemoveRange(Db.Set<T>().Where(old));
        Db.AddRange(rows);
        Db.SaveChanges();
    }

    /// <summary>请求中上传的第一个文件</summary>
    public IFormFile UploadedFile => HttpContextAccessor.HttpContext.Request.Form.Files.FirstOrDefault();

    /// <summary>用 MiniExcel 读取上传的 .xlsx 或 .csv，首行为属性名</summary>
    public List<T> ReadSheet<T>(IFormFile file = null) where T : class, new()
    {
        // Without an argument the first uploaded file is used, so a request must carry one.
        file ??= UploadedFile;
        using var stream = file.OpenReadStream();
        // Only a .csv extension selects CSV; every other file name is read as XLSX.
        var type = Path.GetExtension(file.FileName).Equals(".csv", StringComparison.OrdinalIgnoreCase) ? ExcelType.CSV : ExcelType.XLSX;
        return stream.Query<T>(excelType: type).ToList();
    }

    /// <summary>逐行导入上传的表格：import 返回 false 的行是无效行；返回 "" 或“第 n 行”加 problem 的提示</summary>
    public string Import<T>(Func<T, bool> import, string problem, IFormFile file = null) where T : class, new()
    {
        var bad = ReadSheet<T>(file).Select((row, i) => import(row) ? 0 : i + 2).Where(line => line > 0).ToList();
        return bad.Count == 0 ? "" : $"第 {string.Join(",", bad)} 行{problem}";
    }
}
