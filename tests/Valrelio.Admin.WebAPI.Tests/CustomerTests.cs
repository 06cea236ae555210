/*
 * Exercises the customer admin API. It covers customers with contacts, addresses and express
 * accounts, ERP sync, credit updates, similarity relations, migration to a salesperson, merging
 * and releasing merged customers, the company blacklist, bill audits and express companies.
 * Customers are created through the SaveCustomer helper, and later steps use IDs produced by
 * earlier ones, so order within each test matters. Success is an empty string, and rejections are
 * message strings that the tests compare.
 */
using RAZR.DB;
using Valrelio.Entity;

namespace Valrelio.Admin.WebAPI.Tests;

[Collection("api")]
public class CustomerTests(ApiFixture api)
{
    /// <summary>
    /// Every customer gets CountryID 86, which the customer list filter further down relies on; the
    /// returned ID is nullable.
    /// </summary>
    Task<Guid?> SaveCustomer(string name, string email = null, string phone = null) => api.Post<Guid?>("api/Company/SaveCustomer", new { CompanyName = name, Email = email, Phone = phone, CountryID = 86 });

    [Fact]
    public async Task Customers_with_contacts_addresses_and_express_accounts()
    {
        var id = await SaveCustomer("客户-联系人测试");
        Assert.Equal("", await api.Post<string>("api/Company/SaveContact", new { CompanyID = id, Name = "王经理", Email = "w@a.com" }));
        var contact = Assert.Single(await api.Get<List<Contact>>($"api/Company/GetContactList?CompanyID={id}"));
        Assert.Equal("王经理", (await api.Get<Contact>($"api/Company/GetContact?contactId={contact.ID}")).Name);
        Assert.Equal("", await api.Post<string>("api/Company/SaveCompanyAddress", new { CompanyID = id, AddressType = 2, City = "深圳" }));
        // Only a type-2 address was saved, so the type-1 list is empty, showing the filter on
        // addressType.
        var address = Assert.Single(await api.Get<List<CompanyAddressDto>>($"api/Company/GetCompanyAddressList?id={id}&addressType=2"));
        Assert.Empty(await api.Get<List<CompanyAddressDto>>($"api/Company/GetCompanyAddressList?id={id}&addressType=1"));
        Assert.Equal("深圳", (await api.Get<CompanyAddress>($"api/Company/GetCompanyAddress?id={address.ID}")).City);
        Assert.Equal("", await api.Post<string>("api/Company/SaveCompanyExpressAccount", new { CompanyID = id, ExpressName = "DHL", Account = "123" }));

        var customer = await api.Get<CompanyEx>($"api/Company/GetCustomer?companyID={id}");
        // GetCustomer gathers contacts, addresses and express accounts into one object.
        Assert.Equal((1, 1, "123"), (customer.Contacts.Count, customer.Addresses.Count, customer.ExpressAccounts.Single().Account));
        Assert.Equal(id, Assert.Single((await api.Get<PageResult<Company>>("api/Company/GetCustomerList?CompanyName=客户-联系人&CountryID=86")).ResultList).ID);
        // These delete routes take the child record's ID in the path.
        Assert.Equal("", await api.Delete($"api/Company/DeleteCompanyExpressAccount/{customer.ExpressAccounts[0].ID}"));
        Assert.Equal("", await api.Delete($"api/Company/DelCompanyAddress/{address.ID}"));
        Assert.Equal("", await api.Delete($"api/Company/DelContact/{contact.ID}"));

        // Sync needs no body; the customer's name reaching the ERP side on /Customer is the proof.
        Assert.Equal("", await api.Post<string>($"api/Company/SyncCustomerData/{id}", null));
        Assert.Contains("客户-联系人测试", (await ApiFixture.ErpReceived("/Customer"))[^1]);
        var other = await SaveCustomer("客户-批量同步");
        // The last payload holds the second customer, so both IDs in the batch were sent.
        Assert.Equal("", await api.Post<string>("api/Company/BatchSyncCustomerData", new[] { id, other }));
        Assert.Contains("客户-批量同步", (await ApiFixture.ErpReceived("/Customer"))[^1]);

        // The doubled braces in the interpolated string emit literal JSON braces. This gives a
        // one-element array carrying the customer's ID and a credit limit of 5000, which the next
        // read must show. The reply itself is not checked.
        await api.Post<string>("api/Company", new { DataType = "Credit", Data = $"[{{\"CompanyID\":\"{id}\",\"CreditLimit\":5000}}]" });
        Assert.Equal(5000m, (await api.Get<CompanyEx>($"api/Company/GetCustomer?companyID={id}")).CreditLimit);
        Assert.Equal("", await api.Delete($"api/Company/DeleteCompany/{id}"));
    }

    [Fact]
    public async Task Similar_customers_are_related_once()
    {
        // a and b share an email domain, while c and d share a phone number.
        var a = await SaveCustomer("相似甲", "a@same-domain.com");
        var b = await SaveCustomer("相似乙", "b@same-domain.com");
        var c = await SaveCustomer("相似丙", phone: "+86-755-1");
        var d = await SaveCustomer("相似丁", phone: "+86-755-1");
        await api.Post<string>("api/Company/BatchGenCompanyRelation", null);
        // Generation runs twice to check that existing relations are not added again.
        await api.Post<string>("api/Company/BatchGenCompanyRelation", null);
        var relations = api.Db(db => db.Set<CompanyRelation>().Where(r => r.CompanyID == a || r.CompanyID == c).ToList());
        // Exactly two rows come back for a and c after two runs, one per reason. Ordering by
        // CompanyID == c puts a's row (false) before c's (true).
        Assert.Equal([("邮箱域名相同", b), ("电话相同", d)], relations.OrderBy(r => r.CompanyID == c).Select(r => (r.Reason, (Guid?)r.RelatedCompanyID)));
        // The relation row itself is posted as the body.
        Assert.Equal("", await api.Post<string>("api/Company/RemoveSimlarRelation", relations[0]));
    }

    [Fact]
    public async Task Migration_moves_only_what_was_named_and_merge_can_be_released()
    {
        var saler = await api.Post<Guid>("api/User/SaveAdmin", new { UserName = "migrate-saler", SalerType = 1 });
        var from = await SaveCustomer("迁移客户");
        var bom1 = api.Db(db => db.Add(new BomMaster { BMID = Guid.NewGuid(), CompanyID = from, CreateTime = DateTime.Now }).Entity.BMID);
        var bom2 = api.Db(db => db.Add(new BomMaster { BMID = Guid.NewGuid(), CompanyID = from, CreateTime = DateTime.Now }).Entity.BMID);
        var order = api.Db(db => db.Add(new SalesOrder { ID = Guid.NewGuid(), CompanyID = from, CreateTime = DateTime.Now }).Entity.ID);
        Assert.Equal(2, (await api.Post<PageResult<BomMaster>>("api/Company/GetPMBomMasterList", new { CompanyID = from })).TotalCount);
        Assert.Single((await api.Post<PageResult<SalesOrderEx>>("api/Company/GetPMSalesOrderList", new { CompanyID = from })).ResultList);
        // Only bom1 and the order are named, so bom2 stays behind.
        Assert.Equal("", await api.Post<string>("api/Company/MigrationCustomer", new { companyIDs = new[] { from }, salerID = saler, bmids = new[] { bom1 }, orderIDs = new[] { order } }));
        // The saler's BOM list holds bom1 alone, confirming bom2 was not moved. The next checks
        // show the customer's SalerID changed and one Customer log entry was written.
        Assert.Equal([bom1], (await api.Post<PageResult<BomMaster>>("api/Company/GetPMBomMasterList", new { SalerID = saler })).ResultList.Select(b => b.BMID));
        Assert.Equal(saler, (await api.Get<CompanyEx>($"api/Company/GetCustomer?companyID={from}")).SalerID);
        Assert.Single((await api.Get<PageResult<BusinessOperationLog>>($"api/Log/GetBusinessOperationLog?Module=Customer&BusinessID={from}")).ResultList);

        var into = await SaveCustomer("合并目标");
        // A contact is added to the customer about to be merged so its move can be observed.
        await api.Post<string>("api/Company/SaveContact", new { CompanyID = from, Name = "被合并联系人" });
        Assert.Equal("", await api.Post<string>("api/Company/CombineCustomer", new { CompanyID = into, MergedIDs = new[] { from } }));
        Assert.Equal(from, Assert.Single(await api.Get<List<MergedCustomerOutputDto>>($"api/Company/GetMergedCustomerList?companyID={into}")).ID);
        Assert.Single(await api.Get<List<Contact>>($"api/Company/GetContactList?CompanyID={into}"));
        // Both BOMs of the merged customer now count under the target.
        Assert.Equal(2, (await api.Post<PageResult<BomMaster>>("api/Company/GetPMBomMasterList", new { CompanyID = into })).TotalCount);
        Assert.Equal("", await api.Post<string>($"api/Company/ReleaseMerged?companyID={from}", null));
        // A second release is refused with a "not merged" message.
        Assert.Equal("该客户未被合并", await api.Post<string>($"api/Company/ReleaseMerged?companyID={from}", null));
        Assert.Empty(await api.Get<List<Contact>>($"api/Company/GetContactList?CompanyID={into}"));
        // Release moves the contact and both BOMs back to the original customer.
        Assert.Equal(2, (await api.Post<PageResult<BomMaster>>("api/Company/GetPMBomMasterList", new { CompanyID = from })).TotalCount);
        Assert.Empty(await api.Get<List<MergedCustomerOutputDto>>($"api/Company/GetMergedCustomerList?companyID={into}"));
    }

    [Fact]
    public async Task Black_list_audits_and_express_companies()
    {
        Assert.Equal("", await api.Post<string>("api/CompanyBlack/SaveCompanyBlack?companyName=黑名单公司", null));
        // Saving the same name twice is rejected with an "already blacklisted" message.
        Assert.Equal("该公司已在黑名单中", await api.Post<string>("api/CompanyBlack/SaveCompanyBlack?companyName=黑名单公司", null));
        Assert.Single((await api.Get<PageResult<CompanyBlack>>("api/CompanyBlack/GetCompanyBlackPageList?CompanyName=黑名单")).ResultList);
        // The blacklist entry is deleted by company name in the route.
        Assert.Equal("", await api.Delete("api/CompanyBlack/DeleteCompanyBlack/黑名单公司"));

        var bill = Guid.NewGuid();
        Assert.Equal("", await api.Post<string>("api/Audit/AuditAsync", new { BillType = "Payment", BillID = bill, Approved = true, Remark = "ok" }));
        var audit = Assert.Single((await api.Get<PageResult<AuditModel>>($"api/Audit/GetPageListAsync?BillID={bill}")).ResultList);
        // The audit is stamped with the signed-in user name, admin.
        Assert.Equal("admin", audit.UserName);
        Assert.Equal("", await api.Post<string>($"api/Audit/AntiAuditAsync?id={audit.ID}", null));
        Assert.False((await api.Get<Audit>($"api/Audit/GetByIdAsync?id={audit.ID}")).IsAudited);
        // Anti-audit cleared IsAudited, so repeating it is refused as "not audited".
        Assert.Equal("该记录未审核", await api.Post<string>($"api/Audit/AntiAuditAsync?id={audit.ID}", null));

        Assert.Equal("", await api.Post<string>("api/Express/AddExpress", new { Name = "快递-顺丰", Code = "SF" }));
        var express = Assert.Single((await api.Get<PageResult<Express>>("api/Express/GetExpressPageListAsync?Name=快递-")).ResultList);
        // express.ID in the anonymous object keeps the member name ID.
        Assert.Equal("", await api.Post<string>("api/Express/UpdateExpress", new { express.ID, Name = "快递-顺丰速运", Code = "SF" }));
        Assert.Equal("快递-顺丰速运", (await api.Get<PageResult<Express>>("api/Express/GetExpressPageListAsync?Name=快递-")).ResultList[0].Name);
        Assert.Equal("", await api.Delete($"api/Express/DelExpress?id={express.ID}"));
    }
}
