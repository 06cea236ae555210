using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>后台管理员</summary>
public class AdminUser
{
    [Key] public Guid ID { get; set; }
    public string UserName { get; set; }
    public string RealName { get; set; }
    public DateTime CreateTime { get; set; }
}
