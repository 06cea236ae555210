/*
 * Configures EF Core over SQLite and builds the model by scanning the context's own assembly for
 * entity classes, then seeds one admin user.
 */
using System.ComponentModel.DataAnnotations;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Valrelio.Entity;

namespace Valrelio.Domain;

/// <summary>数据库上下文：程序集中每个带 [Key] 属性的类都是实体</summary>
public class ValrelioDbContext : DbContext
{
    /// <summary>启动时从 ConnectionStrings:Default 设置，供不经依赖注入的代码使用</summary>
    public static string ConnectionString { get; set; } = "Data Source=valrelio.db";

    public ValrelioDbContext() { }

    public ValrelioDbContext(DbContextOptions<ValrelioDbContext> options) : base(options) { }

    protected override void OnConfiguring(DbContextOptionsBuilder options)
    {
        // Options that are already configured, as through the options constructor, take
        // precedence; otherwise the static ConnectionString is used.
        if (!options.IsConfigured) options.UseSqlite(ConnectionString);
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // DeclaredOnly skips classes whose only [Key] is inherited, so ArticleDto, which adds just
        // TagIds to Article, is not registered on its own.
        foreach (var type in typeof(ValrelioDbContext).Assembly.GetTypes()
                     .Where(t => t.IsClass && !t.IsAbstract && t.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Any(p => p.IsDefined(typeof(KeyAttribute)))))
            modelBuilder.Entity(type);
        // The seed values are fixed constants, so every model build produces the same seed row.
        modelBuilder.Entity<AdminUser>().HasData(new AdminUser { ID = new Guid("00000000-0000-0000-0000-000000000001"), UserName = "admin", RealName = "管理员", CreateTime = new DateTime(2024, 1, 1) });
    }
}
