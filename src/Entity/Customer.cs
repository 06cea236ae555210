/*
 * Models customer companies and what hangs off them: contacts, addresses and express accounts,
 * duplicate-buyer relations, merge inputs, pushed credit limits, a name blacklist, bill audit
 * records and express carriers. Contact and CompanyAddress implement ICompanyOwned, so a merge can
 * point them at the surviving company while OriginalCompanyID keeps the way back.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>客户公司；SalerID 是负责它的业务员，MergedToID 是它被合并到的客户</summary>
public class Company
{
    [Key] public Guid ID { get; set; }
    public string CompanyName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public int? CountryID { get; set; }
    /// <summary>
    /// Holds the assigned saler's Guid; null leaves the company unassigned.
    /// </summary>
    public Guid? SalerID { get; set; }
    /// <summary>
    /// Nullable here, while the credit limit pushed in CompanyCredit is a plain decimal.
    /// </summary>
    public decimal? CreditLimit { get; set; }
    /// <summary>
    /// Null unless merged; for a combine request with CompanyID A and MergedIDs [B, C], B and C are
    /// the merged companies and A is the one they merge into.
    /// </summary>
    public Guid? MergedToID { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// These lists start null until assigned.
/// </summary>
public class CompanyEx : Company
{
    public List<Contact> Contacts { get; set; }
    public List<CompanyAddress> Addresses { get; set; }
    public List<CompanyExpressAccount> ExpressAccounts { get; set; }
}

public class CompanyQuery : PageQuery { public string CompanyName { get; set; } public Guid? SalerID { get; set; } public int? CountryID { get; set; } }

/// <summary>属于某客户的单据或资料；合并客户时 OriginalCompanyID 记下原客户，以便释放</summary>
public interface ICompanyOwned { Guid? CompanyID { get; set; } Guid? OriginalCompanyID { get; set; } }

/// <summary>看起来是同一买家的两个客户（Reason：邮箱域名、电话或名称相同）</summary>
public class CompanyRelation
{
    [Key] public Guid ID { get; set; }
    public Guid CompanyID { get; set; }
    /// <summary>
    /// A relation is stored as an ordered pair; nothing here stops both A-B and B-A from existing.
    /// </summary>
    public Guid RelatedCompanyID { get; set; }
    public string Reason { get; set; }
    public DateTime CreateTime { get; set; }
}

public class Contact : ICompanyOwned
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// Nullable, so a contact can exist without a company.
    /// </summary>
    public Guid? CompanyID { get; set; }
    public Guid? OriginalCompanyID { get; set; }
    public string Name { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Not a PageQuery, so it carries no paging fields.
/// </summary>
public class ContactQuery { public Guid? CompanyID { get; set; } public string Name { get; set; } }

public class CompanyAddress : ICompanyOwned
{
    [Key] public Guid ID { get; set; }
    public Guid? CompanyID { get; set; }
    public Guid? OriginalCompanyID { get; set; }
    /// <summary>
    /// An int code; this class does not set out what each value means.
    /// </summary>
    public int AddressType { get; set; }
    public string Receiver { get; set; }
    public string Phone { get; set; }
    public string Country { get; set; }
    public string City { get; set; }
    public string Address { get; set; }
    public DateTime CreateTime { get; set; }
}

public class CompanyAddressDto : CompanyAddress { }

public class CompanyExpressAccount
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// CompanyID is required here, and the class does not implement ICompanyOwned, so it has no
    /// OriginalCompanyID to restore.
    /// </summary>
    public Guid CompanyID { get; set; }
    public string ExpressName { get; set; }
    public string Account { get; set; }
    public DateTime CreateTime { get; set; }
}

public class CompanyExpressAccountDto { public Guid ID { get; set; } public Guid CompanyID { get; set; } public string ExpressName { get; set; } public string Account { get; set; } }

public class MigrationCustomerInputDto
{
    /// <summary>
    /// All three Guid lists start empty, and salerID may be null.
    /// </summary>
    public List<Guid> companyIDs { get; set; } = new();
    public Guid? salerID { get; set; }
    public List<Guid> bmids { get; set; } = new();
    public List<Guid> orderIDs { get; set; } = new();
}

/// <summary>把 MergedIDs 的客户合并到 CompanyID</summary>
public class CombineCustomerInputDto { public Guid CompanyID { get; set; } public List<Guid> MergedIDs { get; set; } = new(); }
/// <summary>
/// Lists a merged company by ID, name and email.
/// </summary>
public class MergedCustomerOutputDto { public Guid ID { get; set; } public string CompanyName { get; set; } public string Email { get; set; } }

/// <summary>外部推送的数据：DataType 为数据种类，Data 为 JSON</summary>
public class DataSyncModel { public string DataType { get; set; } public string Data { get; set; } }
/// <summary>授信同步中一个客户的授信额度</summary>
public class CompanyCredit { public Guid CompanyID { get; set; } public decimal CreditLimit { get; set; } }

/// <summary>
/// Blacklist entries hold only a company name, with no link to a Company row.
/// </summary>
public class CompanyBlack { [Key] public Guid ID { get; set; } public string CompanyName { get; set; } public DateTime CreateTime { get; set; } }
public class CompanyBlackQuery : PageQuery { public string CompanyName { get; set; } }

/// <summary>单据审核记录；IsAudited 为假表示已反审核</summary>
public class Audit
{
    [Key] public Guid ID { get; set; }
    public string BillType { get; set; }
    public Guid BillID { get; set; }
    public bool Approved { get; set; }
    public string Remark { get; set; }
    /// <summary>
    /// Approved records the outcome and IsAudited whether the audit still stands, so the two are
    /// read together.
    /// </summary>
    public bool IsAudited { get; set; }
    public string UserName { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// The input carries no IsAudited, UserName or CreateTime.
/// </summary>
public class AuditDto { public string BillType { get; set; } public Guid BillID { get; set; } public bool Approved { get; set; } public string Remark { get; set; } }
public class AuditModel : Audit { }
public class GetAuditPageListDto : PageQuery { public string BillType { get; set; } public Guid? BillID { get; set; } }

public class Express { [Key] public Guid ID { get; set; } public string Name { get; set; } public string Code { get; set; } public string Url { get; set; } public DateTime CreateTime { get; set; } }
public class AddExpressDto { public string Name { get; set; } public string Code { get; set; } public string Url { get; set; } }
/// <summary>
/// The update shape adds the ID to the add shape.
/// </summary>
public class UpdateExpressDto : AddExpressDto { public Guid ID { get; set; } }
public class GetExpressPageListDto : PageQuery { public string Name { get; set; } }
