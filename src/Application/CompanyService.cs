/*
 * Manages customer companies and their contacts, addresses and express accounts, and sends
 * customer data to the ERP through ErpService. CombineCustomer and ReleaseMerged are inverse
 * steps: Move re-points each ICompanyOwned child to the target and remembers the source in
 * OriginalCompanyID, and Restore uses that field to give the rows back. BatchGenCompanyRelation
 * compares unmerged customers pairwise by email domain, phone and name. Migration, merge and
 * release each write business log entries through LogService.
 */
using Newtonsoft.Json;

namespace Valrelio.Application;

/// <summary>客户：资料、相似关系、ERP 同步、迁移与合并、联系人、地址、快递账号、授信</summary>
public class CompanyService : BaseService
{
    public ErpService Erp { get; set; }
    public LogService LogService { get; set; }

    public PageResult<Company> GetCustomerList(CompanyQuery query) =>
        Db.Set<Company>().Where(c => (string.IsNullOrEmpty(query.CompanyName) || c.CompanyName.Contains(query.CompanyName)) && (query.SalerID == null || c.SalerID == query.SalerID) && (query.CountryID == null || c.CountryID == query.CountryID))
            .OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public string RemoveSimlarRelation(CompanyRelation relation) => Delete<CompanyRelation>(relation.ID);

    /// <summary>
    /// Returns null for an unknown id. Contacts, addresses and express accounts are loaded by
    /// separate, unordered queries.
    /// </summary>
    public CompanyEx GetCustomer(Guid? companyID) => Get<Company>(companyID) is { } company ? Map(company, new CompanyEx
    {
        Contacts = Db.Set<Contact>().Where(c => c.CompanyID == company.ID).ToList(),
        Addresses = Db.Set<CompanyAddress>().Where(a => a.CompanyID == company.ID).ToList(),
        ExpressAccounts = Db.Set<CompanyExpressAccount>().Where(a => a.CompanyID == company.ID).ToList()
    }) : null;

    /// <summary>
    /// Updates the company that model.ID names, or creates one when there is none. The cast assumes
    /// a Guid key.
    /// </summary>
    public async Task<Guid?> SaveCustomer(CompanyEx model) => (Guid)Save(Map(model, Get<Company>(model.ID) ?? new Company()));

    public async Task<string> SyncCustomerData(Guid companyID) => await BatchSyncCustomerData([companyID]);

    /// <summary>把客户（含联系人、地址、快递账号）发送至 ERP，返回 ERP 的结果</summary>
    public async Task<string> BatchSyncCustomerData(Guid?[] companyIDs)
    {
        // Unknown and null IDs are dropped, and the remaining CompanyEx objects go to the ERP in a
        // single POST to /Customer. When none remain, no request is sent.
        var customers = companyIDs.Select(GetCustomer).Where(c => c != null).ToList();
        return customers.Count == 0 ? "客户不存在" : Erp.Post("/Customer", customers);
    }

    public string DeleteCompany(Guid? companyID) => Delete<Company>(companyID);

    public PageResult<BomMaster> GetPMBomMasterList(BomQuery query) =>
        Db.Set<BomMaster>().Where(b => (query.CompanyID == null || b.CompanyID == query.CompanyID) && (query.SalerID == null || b.SalerID == query.SalerID)).OrderByDescending(b => b.CreateTime).ToPageResult(query);

    public PageResult<SalesOrderEx> GetPMSalesOrderList(SalesOrderQuery query) =>
        MapPage<SalesOrder, SalesOrderEx>(Db.Set<SalesOrder>().Where(o => (query.CompanyID == null || o.CompanyID == query.CompanyID) && (query.SalerID == null || o.SalerID == query.SalerID))
            .OrderByDescending(o => o.CreateTime).ToPageResult(query));

    /// <summary>把列出的客户、询价单和销售单转给业务员 salerID</summary>
    public string MigrationCustomer(List<Guid> companyIDs, Guid? salerID, List<Guid> bmids, List<Guid> orderIDs)
    {
        // The salesperson is checked first, so nothing is reassigned to a missing user. IDs in the
        // lists that match no record are ignored.
        if (Get<AdminUser>(salerID) == null) return "业务员不存在";
        foreach (var c in Db.Set<Company>().Where(c => companyIDs.Contains(c.ID))) c.SalerID = salerID;
        foreach (var b in Db.Set<BomMaster>().Where(b => bmids.Contains(b.BMID))) b.SalerID = salerID;
        foreach (var o in Db.Set<SalesOrder>().Where(o => orderIDs.Contains(o.ID))) o.SalerID = salerID;
        Db.SaveChanges();
        // A log entry is written after the save for every listed company ID, including IDs that
        // matched no company.
        companyIDs.ForEach(id => LogService.AddBusinessOperationLog("Customer", id, $"迁移至业务员 {salerID}"));
        return "";
    }

    /// <summary>合并：被合并客户的联系人、地址、询价单、销售单移到目标客户，被合并客户标记 MergedToID</summary>
    public string CombineCustomer(CombineCustomerInputDto dto)
    {
        // The target must exist and must not appear in its own merge list.
        if (Get<Company>(dto.CompanyID) == null || dto.MergedIDs.Contains(dto.CompanyID)) return "参数错误";
        foreach (var company in Db.Set<Company>().Where(c => dto.MergedIDs.Contains(c.ID)).ToList())
        {
            // The merged company keeps its row and only points at the target. Its children are
            // re-pointed in memory and committed by the SaveChanges after the loop.
            company.MergedToID = dto.CompanyID;
            // Express accounts are not moved, so they stay with the merged company.
            Move<Contact>(company.ID, dto.CompanyID);
            Move<CompanyAddress>(company.ID, dto.CompanyID);
            Move<BomMaster>(company.ID, dto.CompanyID);
            Move<SalesOrder>(company.ID, dto.CompanyID);
            LogService.AddBusinessOperationLog("Customer", company.ID, $"合并至客户 {dto.CompanyID}");
        }
        Db.SaveChanges();
        return "";
    }

    void Move<T>(Guid from, Guid to) where T : class, ICompanyOwned
    {
        // OriginalCompanyID records where a row came from so Restore can return it. A row that is
        // moved again keeps only its latest source.
        foreach (var row in Db.Set<T>().Where(r => r.CompanyID == from)) (row.OriginalCompanyID, row.CompanyID) = (from, to);
    }

    public List<MergedCustomerOutputDto> GetMergedCustomerList(Guid? companyID) =>
        Db.Set<Company>().Where(c => c.MergedToID == companyID).Select(c => new MergedCustomerOutputDto { ID = c.ID, CompanyName = c.CompanyName, Email = c.Email }).ToList();

    /// <summary>释放被合并的客户：移走的资料和单据回到它名下</summary>
    public string ReleaseMerged(Guid? companyID)
    {
        // Only a company with MergedToID set can be released; the pattern also turns away a
        // missing id.
        if (Get<Company>(companyID) is not { MergedToID: not null } company) return "该客户未被合并";
        company.MergedToID = null;
        Restore<Contact>(company.ID);
        Restore<CompanyAddress>(company.ID);
        Restore<BomMaster>(company.ID);
        Restore<SalesOrder>(company.ID);
        Db.SaveChanges();
        LogService.AddBusinessOperationLog("Customer", company.ID, "释放合并");
        return "";
    }

    void Restore<T>(Guid original) where T : class, ICompanyOwned
    {
        // Every row whose OriginalCompanyID is this company returns to it, wherever it sits now,
        // and the marker is cleared.
        foreach (var row in Db.Set<T>().Where(r => r.OriginalCompanyID == original)) (row.CompanyID, row.OriginalCompanyID) = (original, null);
    }

    public string SaveContact(Contact param) => Saved(param);

    public string DelContact(Guid? contactId) => Delete<Contact>(contactId);

    public List<Contact> GetContactList(ContactQuery query) =>
        Db.Set<Contact>().Where(c => (query.CompanyID == null || c.CompanyID == query.CompanyID) && (string.IsNullOrEmpty(query.Name) || c.Name.Contains(query.Name))).OrderByDescending(c => c.CreateTime).ToList();

    public Contact GetContact(Guid? contactId) => Get<Contact>(contactId);

    public string SaveCompanyAddress(CompanyAddress model) => Saved(model);

    public CompanyAddress GetCompanyAddress(Guid? id) => Get<CompanyAddress>(id);

    public List<CompanyAddressDto> GetCompanyAddressList(Guid? id, int? addressType) =>
        Db.Set<CompanyAddress>().Where(a => a.CompanyID == id && (addressType == null || a.AddressType == addressType)).OrderByDescending(a => a.CreateTime).AsEnumerable().Select(a => Map(a, new CompanyAddressDto())).ToList();

    public string DelCompanyAddress(Guid? id) => Delete<CompanyAddress>(id);

    /// <summary>为邮箱域名、电话或名称相同的客户记录相似关系（已有的不重复记录）</summary>
    public void BatchGenCompanyRelation()
    {
        // Merged companies are left out. Sorting by CreateTime puts the older company of each pair
        // on the CompanyID side of the relation.
        var companies = Db.Set<Company>().Where(c => c.MergedToID == null).OrderBy(c => c.CreateTime).ToList();
        // Existing pairs are loaded once and checked in memory in their stored direction. Pairs
        // within this run are already unique because j starts after i.
        var known = Db.Set<CompanyRelation>().Select(r => new { r.CompanyID, r.RelatedCompanyID }).ToList();
        static string Domain(string email) => email?.Contains('@') == true ? email[(email.IndexOf('@') + 1)..].ToLowerInvariant() : null;
        for (int i = 0; i < companies.Count; i++)
            for (int j = i + 1; j < companies.Count; j++)
            {
                var (a, b) = (companies[i], companies[j]);
                // The reasons are tried in order and the first match wins, so a pair sharing both
                // domain and phone is recorded only as a domain match. Names are compared trimmed
                // and case-insensitively.
                var reason = Domain(a.Email) != null && Domain(a.Email) == Domain(b.Email) ? "邮箱域名相同"
                    : !string.IsNullOrEmpty(a.Phone) && a.Phone == b.Phone ? "电话相同"
                    : !string.IsNullOrEmpty(a.CompanyName) && a.CompanyName.Trim().Equals(b.CompanyName?.Trim(), StringComparison.OrdinalIgnoreCase) ? "名称相同" : null;
                if (reason != null && !known.Any(k => k.CompanyID == a.ID && k.RelatedCompanyID == b.ID))
                    Db.Add(new CompanyRelation { ID = Guid.NewGuid(), CompanyID = a.ID, RelatedCompanyID = b.ID, Reason = reason, CreateTime = DateTime.Now });
            }
        Db.SaveChanges();
    }

    public async Task<string> SaveCompanyExpressAccount(CompanyExpressAccountDto dto) => Saved(Map(dto, Get<CompanyExpressAccount>(dto.ID) ?? new CompanyExpressAccount()));

    public async Task<string> DeleteCompanyExpressAccount(Guid id) => Delete<CompanyExpressAccount>(id);

    /// <summary>ERP 取消这些客户的业务员指派</summary>
    public string RemoveSalerFromCustomer(List<Guid?> companyIds) => ResetSalerOfCustomer(companyIds.OfType<Guid>().Select(id => new ErpToMallCustomer { CompanyID = id }).ToList());

    /// <summary>ERP 恢复客户的业务员指派</summary>
    public string ResetSalerOfCustomer(List<ErpToMallCustomer> list)
    {
        // Unknown companies are skipped. RemoveSalerFromCustomer passes items with only CompanyID
        // set, so their SalerID is left at its default.
        list.ForEach(c => { if (Get<Company>(c.CompanyID) is { } company) company.SalerID = c.SalerID; });
        Db.SaveChanges();
        return "";
    }

    /// <summary>按推送的授信数据（Data 为 [{CompanyID, CreditLimit}]）更新客户授信额度</summary>
    public async Task CompanyCreditSync(DataSyncModel model)
    {
        // A null Data is read as an empty list. Unknown companies are skipped, and all updates are
        // saved together.
        foreach (var credit in JsonConvert.DeserializeObject<List<CompanyCredit>>(model.Data ?? "[]"))
            if (Get<Company>(credit.CompanyID) is { } company) company.CreditLimit = credit.CreditLimit;
        Db.SaveChanges();
    }
}
