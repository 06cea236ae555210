using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>BOM 明细（询价单的物料行）</summary>
public class BomDetail
{
    public string PartNo { get; set; }
    public string Manufacturer { get; set; }
    public int Quantity { get; set; }
    public decimal? TargetPrice { get; set; }
    public string Remark { get; set; }
}

/// <summary>询价单（需求）</summary>
public class BomMaster : ICompanyOwned
{
    [Key] public Guid ID { get; set; }
    public string BomNo { get; set; }
    public Guid? CompanyID { get; set; }
    public Guid? OriginalCompanyID { get; set; }
    public Guid? SalerID { get; set; }
    public int State { get; set; }
    public DateTime CreateTime { get; set; }
}

public class BomQuery : PageQuery { public Guid? CompanyID { get; set; } public Guid? SalerID { get; set; } }
