/*
 * Lists brands by name and edits their stock display settings. GetMfgList counts each brand's
 * products and adds up their stock, counting a null Stock as 0.
 */
namespace Valrelio.Application;

/// <summary>品牌与品牌库存信息</summary>
public class ManufacturerService : BaseService
{
    public PageResult<ManufacturerDto> GetPageList(ManufacturerQuery query) =>
        MapPage<Manufacturer, ManufacturerDto>(Db.Set<Manufacturer>().Where(m => string.IsNullOrEmpty(query.Name) || m.Name.Contains(query.Name)).OrderBy(m => m.Name).ToPageResult(query));

    /// <summary>每个品牌的库存信息：产品数与库存合计</summary>
    public List<ManufacturerOutputDto> GetMfgList() => Db.Set<Manufacturer>().OrderBy(m => m.Name).Select(m => new ManufacturerOutputDto
    {
        ID = m.ID, Name = m.Name, Logo = m.Logo, ShowInStock = m.ShowInStock, StockRemark = m.StockRemark,
        ProductCount = Db.Set<Product>().Count(p => p.ManufacturerID == m.ID),
        StockQty = Db.Set<Product>().Where(p => p.ManufacturerID == m.ID).Sum(p => p.Stock ?? 0)
    }).ToList();

    public string UpdateManufacturer(UpdateManufacturerInStockDto manufacturerDto)
    {
        // An unknown ID returns an error message. Only an existing brand receives the DTO's
        // fields, so this method never creates a brand.
        if (Get<Manufacturer>(manufacturerDto.ID) is not { } manufacturer) return "记录不存在";
        Save(Map(manufacturerDto, manufacturer));
        return "";
    }
}
