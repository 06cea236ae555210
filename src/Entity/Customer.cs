using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>客户公司；SalerID 是负责它的业务员</summary>
public class Company
{
    [Key] public Guid ID { get; set; }
    public string CompanyName { get; set; }
    public Guid? SalerID { get; set; }
    public DateTime CreateTime { get; set; }
}
