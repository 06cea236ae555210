using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>产品的定制价格，每个产品一条</summary>
public class CustomPrice
{
    [Key] public int ProductID { get; set; }
    public decimal Price { get; set; }
    public string Currency { get; set; }
    public DateTime CreateTime { get; set; }
}

public class CustomPriceOutputDto : CustomPrice { public string PartNo { get; set; } }
