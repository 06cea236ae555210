/*
 * Keeps a blacklist of company names. Saving refuses a name that is already listed, and deleting
 * finds the entry by name and then removes it by key.
 */
namespace Valrelio.Application;

/// <summary>公司黑名单，按名称管理</summary>
public class CompanyBlackService : BaseService
{
    public PageResult<CompanyBlack> GetCompanyBlackPageList(CompanyBlackQuery query) =>
        Db.Set<CompanyBlack>().Where(b => string.IsNullOrEmpty(query.CompanyName) || b.CompanyName.Contains(query.CompanyName)).OrderByDescending(b => b.CreateTime).ToPageResult(query);

    public string SaveCompanyBlack(string companyName)
    {
        // The check compares the name as given, so names that differ only in spacing are stored as
        // separate entries.
        if (Db.Set<CompanyBlack>().Any(b => b.CompanyName == companyName)) return "该公司已在黑名单中";
        Save(new CompanyBlack { CompanyName = companyName });
        return "";
    }

    /// <summary>
    /// When several rows share the name, only the first one found is deleted.
    /// </summary>
    public string DeleteCompanyBlack(string companyName) =>
        Db.Set<CompanyBlack>().FirstOrDefault(b => b.CompanyName == companyName) is { } black ? Delete<CompanyBlack>(black.ID) : "记录不存在";
}
