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
