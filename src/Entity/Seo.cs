/*
 * Entity and query classes for the site's SEO data: TDK configs with their per-page maps,
 * keywords, redirects, sitemap entries, URLs queued for Bing and Google submission, and popular
 * searches. Every entity here has a [Key] primary key and a CreateTime, except SiteMapEntry, which
 * keeps LastModified instead. Every query class inherits PageIndex and PageSize from PageQuery and
 * adds only the filter fields its list is searched by.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

/// <summary>TDK 配置：某类页面的标题、描述、关键词模板，TDKCode 唯一</summary>
public class TDKConfig
{
    [Key] public Guid ID { get; set; }
    public string TDKCode { get; set; }
    public string Name { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Keywords { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>TDK 配置及随之保存的页面 TDK</summary>
public class TDKConfigEx : TDKConfig { public List<TDKMap> Maps { get; set; } }

/// <summary>
/// Filters the config list by TDKCode, with paging from PageQuery.
/// </summary>
public class TDKConfigQuery : PageQuery { public string TDKCode { get; set; } }

/// <summary>
/// 配置下某个页面的 TDK；PageKind 0 为一般页面（含一级分类），1 文章详情，2 二级分类详情，3 品牌详情；
/// Name 是页面名（分类名、文章标题、品牌名）
/// </summary>
public class TDKMap
{
    [Key] public Guid ID { get; set; }
    public Guid TDKID { get; set; }
    /// <summary>
    /// A plain int, so nothing in this type keeps it within the four kinds listed above.
    /// </summary>
    public int PageKind { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public string Title { get; set; }
    public string Description { get; set; }
    public string Keywords { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// TDKID and PageKind are nullable, so a query can leave either filter unset; Name filters by page
/// name.
/// </summary>
public class TDKMapQuery : PageQuery { public Guid? TDKID { get; set; } public int? PageKind { get; set; } public string Name { get; set; } }

public class SEOkeyword
{
    [Key] public int ID { get; set; }
    public string Keyword { get; set; }
    public string Url { get; set; }
    public DateTime CreateTime { get; set; }
}

public class SEOkeywordQuery : PageQuery { public string Keyword { get; set; } }

public class RedirectUrl
{
    [Key] public Guid ID { get; set; }
    public string FromUrl { get; set; }
    public string ToUrl { get; set; }
    /// <summary>
    /// New instances default to 301, a permanent redirect, so a record built or deserialized
    /// without StatusCode still carries that code.
    /// </summary>
    public int StatusCode { get; set; } = 301;
    public DateTime CreateTime { get; set; }
}

public class RedirectUrlQuery : PageQuery { public string FromUrl { get; set; } }

/// <summary>前台站点地图生成器写入的条目</summary>
public class SiteMapEntry
{
    [Key] public Guid ID { get; set; }
    public string Url { get; set; }
    /// <summary>
    /// A decimal keeps a priority such as 0.8 exact when stored and compared.
    /// </summary>
    public decimal Priority { get; set; }
    public string ChangeFreq { get; set; }
    public DateTime LastModified { get; set; }
}

public class SiteMapDto : SiteMapEntry { }
public class SiteMapQueryParam : PageQuery { public string Url { get; set; } public string ChangeFreq { get; set; } }

/// <summary>待提交搜索引擎的 URL</summary>
public interface IUrlRecord { int ID { get; set; } string Url { get; set; } }

/// <summary>
/// Both submission tables implement IUrlRecord, so Bing and Google queues can be handled through
/// the same ID and Url members; their keys are ints, unlike the Guid keys of the TDK tables.
/// </summary>
public class BingSubmission : IUrlRecord { [Key] public int ID { get; set; } public string Url { get; set; } public DateTime CreateTime { get; set; } }
public class BingSubmissionQeury : PageQuery { public string Url { get; set; } }
public class GoogleIndexApiUrl : IUrlRecord { [Key] public int ID { get; set; } public string Url { get; set; } public DateTime CreateTime { get; set; } }
public class GoogleIndexApiUrlQeury : PageQuery { public string Url { get; set; } }

public class PopularSearches
{
    [Key] public int ID { get; set; }
    public string Keyword { get; set; }
    public int Sort { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Carries only keyword and sort order, without the ID and CreateTime of PopularSearches.
/// </summary>
public class PopularSearchIDto { public string Keyword { get; set; } public int Sort { get; set; } }
public class PopularSearchesQuery : PageQuery { public string Keyword { get; set; } }
