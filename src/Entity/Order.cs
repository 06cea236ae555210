using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>销售单</summary>
public class SalesOrder : ICompanyOwned
{
    [Key] public Guid ID { get; set; }
    public string OrderNo { get; set; }
    public Guid? CompanyID { get; set; }
    public Guid? OriginalCompanyID { get; set; }
    public Guid? SalerID { get; set; }
    public int State { get; set; }
    public DateTime CreateTime { get; set; }
}

public class SalesOrderEx : SalesOrder { }
public class SalesOrderQuery : PageQuery { public Guid? CompanyID { get; set; } public Guid? SalerID { get; set; } }
