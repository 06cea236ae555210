/*
 * Serves paged lists of traffic-source records, the records tied to one document, and a backfill
 * pass. Both lists share the optional Source filter and newest-first order. The advertising list
 * also requires IsAdvertise to be true, so a record still null there only appears after
 * CompleReferrerRecord has filled it in.
 */
namespace Valrelio.Application;

/// <summary>流量来源记录</summary>
public class ReferrerRecordService : BaseService
{
    /// <summary>
    /// A landing URL containing any one of these substrings marks the record as advertising
    /// traffic. The match ignores case, so a landing URL holding GCLID=abc counts.
    /// </summary>
    static readonly string[] AdClickParams = ["gclid=", "msclkid=", "fbclid=", "utm_medium=cpc"];

    public PageResult<ReferrerRecord> GetReferrerRecordPageList(ReferrerRecordQuery query) =>
        Db.Set<ReferrerRecord>().Where(r => string.IsNullOrEmpty(query.Source) || r.Source == query.Source).OrderByDescending(r => r.CreateTime).ToPageResult(query);

    public PageResult<AdvertiseReferrerRecordDto> GetAdvertiseReferrerRecordPage(AdvertiseReferrerRecordQuery query) =>
        MapPage<ReferrerRecord, AdvertiseReferrerRecordDto>(Db.Set<ReferrerRecord>().Where(r => r.IsAdvertise == true && (string.IsNullOrEmpty(query.Source) || r.Source == query.Source))
            .OrderByDescending(r => r.CreateTime).ToPageResult(query));

    /// <summary>某单据（type 为单据类型）关联的流量来源记录</summary>
    public List<ReferrerRecordDetai> GetReferrerRecordDetail(Guid? id, int type) =>
        Db.Set<ReferrerRecord>().Where(r => r.DocumentID == id && r.DocumentType == type).OrderBy(r => r.CreateTime).AsEnumerable().Select(r => Map(r, new ReferrerRecordDetai())).ToList();

    /// <summary>补全前台未写的来源站点（来源页的主机名）和是否广告流量（落地页带广告点击参数）</summary>
    public string CompleReferrerRecord()
    {
        foreach (var record in Db.Set<ReferrerRecord>().Where(r => r.Source == null || r.IsAdvertise == null))
        {
            record.Source ??= Uri.TryCreate(record.Referrer, UriKind.Absolute, out var uri) ? uri.Host : "direct";
            record.IsAdvertise ??= AdClickParams.Any(p => record.LandingUrl?.Contains(p, StringComparison.OrdinalIgnoreCase) == true);
        }
        // A single save covers every record changed in the loop. Records that already have both
        // fields are never loaded.
        Db.SaveChanges();
        return "";
    }
}
