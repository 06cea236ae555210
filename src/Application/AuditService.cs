/*
 * Records audit decisions as Audit rows and logs each decision, or its reversal, against the bill
 * through LogService. The page list filters by bill type and bill ID and maps the rows to
 * AuditModel.
 */
namespace Valrelio.Application;

/// <summary>单据审核与反审核</summary>
public class AuditService : BaseService
{
    public LogService LogService { get; set; }

    public async Task<string> AuditAsync(AuditDto dto)
    {
        // UserName is null when no admin is signed in.
        var audit = Map(dto, new Audit { IsAudited = true, UserName = Authenticator.CurrentUser?.UserName });
        Save(audit);
        LogService.AddBusinessOperationLog(dto.BillType, dto.BillID, (dto.Approved ? "审核通过" : "审核不通过") + " " + dto.Remark);
        return "";
    }

    /// <summary>反审核：只有已审核的记录可以反审核</summary>
    public async Task<string> AntiAuditAsync(Guid? id)
    {
        if (Get<Audit>(id) is not { } audit) return "记录不存在";
        // Reversal only clears IsAudited and logs it; the row keeps its recorded decision.
        if (!audit.IsAudited) return "该记录未审核";
        audit.IsAudited = false;
        Db.SaveChanges();
        LogService.AddBusinessOperationLog(audit.BillType, audit.BillID, "反审核");
        return "";
    }

    public async Task<Audit> GetByIdAsync(Guid? id) => Get<Audit>(id);

    public async Task<PageResult<AuditModel>> GetPageListAsync(GetAuditPageListDto dto) =>
        MapPage<Audit, AuditModel>(Db.Set<Audit>().Where(a => (string.IsNullOrEmpty(dto.BillType) || a.BillType == dto.BillType) && (dto.BillID == null || a.BillID == dto.BillID))
            .OrderByDescending(a => a.CreateTime).ToPageResult(dto));
}
