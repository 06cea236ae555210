/*
 * Maintains suppliers and their contacts. Updates first look the record up by ID and report a
 * missing one. Deleting a supplier first runs Replace on its contacts with an empty set and then
 * deletes the supplier.
 */
namespace Valrelio.Application;

/// <summary>供应商及其联系人</summary>
public class SupplierService : BaseService
{
    public async Task<Guid?> AddSupplierAsync(AddSupplierDto dto) => (Guid)Save(Map(dto, new Supplier()));

    public async Task<string> UpdateSupplierAsync(UpdateSupplierDto dto)
    {
        // A missing supplier returns the message without saving. Otherwise the DTO is mapped onto
        // the loaded entity and saved.
        if (Get<Supplier>(dto.ID) is not { } supplier) return "记录不存在";
        Save(Map(dto, supplier));
        return "";
    }

    public async Task<string> DelSupplierAsync(Guid? supplierId)
    {
        // Runs before the supplier delete and passes no replacement contacts for this supplier.
        Replace<SupplierContact>(c => c.SupplierID == supplierId, []);
        return Delete<Supplier>(supplierId);
    }

    public async Task<Supplier> GetSupplierByIdAsync(Guid? supplierId) => Get<Supplier>(supplierId);

    /// <summary>
    /// Shared by the paged and full lists. An empty name keeps all suppliers, ordered by name.
    /// </summary>
    IQueryable<Supplier> Suppliers(string name) => Db.Set<Supplier>().Where(s => string.IsNullOrEmpty(name) || s.Name.Contains(name)).OrderBy(s => s.Name);

    public async Task<PageResult<Supplier>> GetSupplierPageAsync(GetSupplierPageDto dto) => Suppliers(dto.Name).ToPageResult(dto);
    public async Task<List<Supplier>> GetSuppliersAsync(GetSupplierDto dto) => Suppliers(dto.Name).ToList();

    public async Task<List<SupplierContact>> GetSupplierContactsAsync(Guid? supplierId) => Db.Set<SupplierContact>().Where(c => c.SupplierID == supplierId).OrderBy(c => c.CreateTime).ToList();

    /// <summary>新增联系人，返回其供应商 ID</summary>
    public async Task<Guid?> AddSupplierContactAsync(AddSupplierContactDto dto)
    {
        Save(Map(dto, new SupplierContact()));
        // Returns the supplier ID taken from the DTO, not the new contact's key.
        return dto.SupplierID;
    }

    public async Task<string> UpdateSupplierContactAsync(UpdateSupplierContactDto dto)
    {
        if (Get<SupplierContact>(dto.ID) is not { } contact) return "记录不存在";
        Save(Map(dto, contact));
        return "";
    }

    public async Task<string> DelSupplierContactAsync(Guid? supplierContactId) => Delete<SupplierContact>(supplierContactId);
}
