using System.Net;

namespace Valrelio.Application;

/// <summary>爬虫与 IP 黑白名单、访问记录与统计、IP+UA 库、UA 库</summary>
public class CrawlerService : BaseService
{
    /// <summary>
    /// CrawlerType value marking a blacklisted IP; the blacklist read and the import both use it.
    /// </summary>
    const int Black = 1;

    public PageResult<Crawler> GetPageList(CrawlerQuery query) =>
        Db.Set<Crawler>().Where(c => (string.IsNullOrEmpty(query.IP) || c.IP.Contains(query.IP)) && (query.CrawlerType == null || c.CrawlerType == query.CrawlerType))
            .OrderByDescending(c => c.CreateTime).ToPageResult(query);

    public Crawler GetCrawler(Guid? id) => Get<Crawler>(id);
    /// <summary>
    /// Maps the input onto the stored row for id, or onto a new Crawler when there is none, and
    /// casts the result of Save to Guid.
    /// </summary>
    public Guid? SaveCrawler(Guid? id, CrawlerInputDto model) => (Guid)Save(Map(model, Get<Crawler>(id) ?? new Crawler()));
    public string DeleteCrawler(Guid? id) => Delete<Crawler>(id);

    public string BatchDeleteCrawler(Guid?[] ids) => DeleteAll<Crawler>(ids);

    public List<string> GetBlackIPList() => Db.Set<Crawler>().Where(c => c.CrawlerType == Black).Select(c => c.IP).Distinct().OrderBy(ip => ip).ToList();

    /// <summary>黑名单 IP 生成的 nginx deny 配置，可直接 include</summary>
    public string GenerateNginxBlackIPsConfig() => string.Concat(GetBlackIPList().Select(ip => $"deny {ip};\n"));

    /// <summary>导入上传表格（列 IP、Name）中的 IP 为黑名单；返回无效的行号</summary>
    public string BatchImportBlackIPList() =>
        Import<CrawlerInputDto>(row => IPAddress.TryParse(row.IP ?? "", out _) && SetCrawlerType(new CrawlerInputDto { IP = row.IP.Trim(), Name = row.Name, CrawlerType = Black }) == "", "的 IP 无效");

    /// <summary>把 IP 设为黑名单（1）或白名单（2），为 0 时移除</summary>
    public string SetCrawlerType(CrawlerInputDto dto)
    {
        // Lookup is by exact IP text, which is why the import trims the address before calling
        // here.
        var crawler = Db.Set<Crawler>().FirstOrDefault(c => c.IP == dto.IP);
        // Type 0 means removal: it deletes the matching row, or returns a not-found message when
        // the IP is unknown.
        if (dto.CrawlerType == 0) return crawler == null ? "记录不存在" : Delete<Crawler>(crawler.ID);
        // Any other type updates the row found for this IP or creates one, so moving an IP between
        // black and white lists changes its type in place.
        Save(Map(dto, crawler ?? new Crawler()));
        return "";
    }

    /// <summary>
    /// The IP filter here is an exact match, unlike the substring match on crawler rows; MapPage
    /// turns the entity page into an output page.
    /// </summary>
    public PageResult<AccessRecordOutputDto> GetPageList(AccessRecordQuery query) =>
        MapPage<AccessRecord, AccessRecordOutputDto>(Db.Set<AccessRecord>().Where(r => string.IsNullOrEmpty(query.IP) || r.IP == query.IP).OrderByDescending(r => r.CreateTime).ToPageResult(query));

    public PageResult<AccessIdentifyOutputDto> GetPageList(AccessIdentifyQuery query) =>
        MapPage<AccessIdentify, AccessIdentifyOutputDto>(Db.Set<AccessIdentify>().Where(r => string.IsNullOrEmpty(query.IP) || r.IP == query.IP).OrderByDescending(r => r.CreateTime).ToPageResult(query));

    /// <summary>按 IP 统计访问次数，次数多的在前</summary>
    public PageResult<AccessStatisticsOutputDto> GetPageList(AccessStatisticsQuery query) =>
        Db.Set<AccessRecord>().Where(r => string.IsNullOrEmpty(query.IP) || r.IP == query.IP).GroupBy(r => r.IP)
            .Select(g => new AccessStatisticsOutputDto { IP = g.Key, Count = g.Count(), LastTime = g.Max(r => r.CreateTime) }).OrderByDescending(s => s.Count).ThenBy(s => s.IP).ToPageResult(query);

    /// <summary>按 /24 IP 段统计访问次数</summary>
    public PageResult<IPSegmentStatistics> GetPageList(IPSegmentStatisticsQuery query) =>
        Db.Set<AccessRecord>().Select(r => r.IP).AsEnumerable().GroupBy(ip => ip[..ip.LastIndexOf('.')] + ".0/24")
            .Select(g => new IPSegmentStatistics { Segment = g.Key, Count = g.Count() }).Where(s => string.IsNullOrEmpty(query.Segment) || s.Segment == query.Segment)
            .OrderByDescending(s => s.Count).ThenBy(s => s.Segment).AsQueryable().ToPageResult(query);

    public string DeleteAccessIdentify(string ip) => BatchDeleteAccessIdentify([ip]);

    public string BatchDeleteAccessIdentify(string[] ips)
    {
        // Rows whose IP is in the array are replaced with an empty set; the method returns an
        // empty string whether or not anything matched.
        Replace<AccessIdentify>(a => ips.Contains(a.IP), []);
        return "";
    }

    public PageResult<IPUALib> GetIPUALibList(IPUALibQuery query) =>
        Db.Set<IPUALib>().Where(l => string.IsNullOrEmpty(query.IP) || l.IP == query.IP).OrderByDescending(l => l.CreateTime).ToPageResult(query);

    public IPUALib GetIPUALib(Guid? id) => Get<IPUALib>(id);
    public Guid? SaveIPUALib(IPUALib model) => (Guid)Save(model);
    public string DeleteIPUALib(Guid? id) => Delete<IPUALib>(id);

    public PageResult<UserAgent> GetUserAgentList(UserAgentQuery query) =>
        Db.Set<UserAgent>().Where(a => string.IsNullOrEmpty(query.Agent) || a.Agent.Contains(query.Agent)).OrderByDescending(a => a.CreateTime).ToPageResult(query);

    public UserAgent GetUserAgent(Guid? id) => Get<UserAgent>(id);

    public string SaveUserAgent(UserAgent model) => Saved(model);

    public string DeleteUserAgent(Guid? id) => Delete<UserAgent>(id);
}
