/*
 * Holds shared reference data: code-keyed dictionaries whose lines have text per language,
 * JSON-valued configuration, system settings, language text nodes and tags, regions, and exchange
 * rates with their records. It also covers release logs and system messages that are fanned out to
 * users as greeting rows.
 */
using System.ComponentModel.DataAnnotations;

namespace Valrelio.Entity;

public class Dict
{
    [Key] public Guid ID { get; set; }
    public string DictCode { get; set; }
    public string DictName { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>字典明细；LanguageDict 是各语言显示值的 JSON，如 {"en":"Red"}，没有某语言时用 Text</summary>
public class DictLine
{
    [Key] public Guid ID { get; set; }
    public Guid DictID { get; set; }
    /// <summary>
    /// Lines name their parent by both DictID and DictCode, so the two must agree; changing a
    /// Dict's code does not touch its lines here.
    /// </summary>
    public string DictCode { get; set; }
    public string Value { get; set; }
    public string Text { get; set; }
    /// <summary>
    /// With Text Red and LanguageDict {"fr":"Rouge"}, French shows Rouge and every other language
    /// falls back to Red.
    /// </summary>
    public string LanguageDict { get; set; }
    public int Sort { get; set; }
}

/// <summary>
/// Lines starts as an empty list, so a new DictEx never holds null here.
/// </summary>
public class DictEx : Dict { public List<DictLine> Lines { get; set; } = new(); }
public class DictQuery : PageQuery { public string DictCode { get; set; } public string DictName { get; set; } }

/// <summary>配置；Value 保存键值表的 JSON</summary>
public class Config
{
    [Key] public Guid ID { get; set; }
    public string ConfigCode { get; set; }
    public string ConfigName { get; set; }
    public string Value { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Map is kept apart from the JSON in Value; this class does nothing to keep the two in step.
/// </summary>
public class ConfigEx : Config { public Dictionary<string, string> Map { get; set; } = new(); }
public class ConfigQuery : PageQuery { public string ConfigCode { get; set; } }

public class LanguageModel
{
    public string Code { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
}

/// <summary>系统设置，存为代码 SystemSetting 的配置</summary>
public class SettingDto
{
    public string SiteName { get; set; }
    public string ServiceEmail { get; set; }
    public string DefaultCurrency { get; set; }
    /// <summary>
    /// Languages starts empty; each entry pairs a code and name with an Enabled flag.
    /// </summary>
    public List<LanguageModel> Languages { get; set; } = new();
}

public class CacheOutputDto
{
    public string Key { get; set; }
    public string Value { get; set; }
    /// <summary>
    /// Expiry is nullable, so an entry can have no expiry time.
    /// </summary>
    public DateTime? Expiry { get; set; }
}

public class LangNode
{
    [Key] public Guid ID { get; set; }
    public string NodeName { get; set; }
    public DateTime CreateTime { get; set; }
}

public class LangTag
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// Links to LangNode.ID; nothing here makes the TagKey and Language pair unique within a node.
    /// </summary>
    public Guid NodeID { get; set; }
    public string TagKey { get; set; }
    public string Language { get; set; }
    public string Text { get; set; }
}

public class LangNodeQuery : PageQuery { public string NodeName { get; set; } }

public class Region
{
    [Key] public int ID { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public int Sort { get; set; }
    /// <summary>
    /// Optional; RegionInputDto has neither this field nor an ID.
    /// </summary>
    public int? FreightTemplateID { get; set; }
}

public class RegionInputDto
{
    public string Code { get; set; }
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public int Sort { get; set; }
}

public class RegionQuery : PageQuery { public string Name { get; set; } }

/// <summary>汇率：1 FromCurrency = Rate ToCurrency</summary>
public class ExchangeRate
{
    [Key] public Guid ID { get; set; }
    public string FromCurrency { get; set; }
    public string ToCurrency { get; set; }
    /// <summary>
    /// Example: FromCurrency USD, ToCurrency EUR and Rate 0.92 mean that 100 USD is 92 EUR; this
    /// row does not store the opposite direction.
    /// </summary>
    public decimal Rate { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>
/// Holds a currency pair and Rate for the ExchangeRate named by ExchangeRateID, along with a
/// UserName and a time.
/// </summary>
public class ExchangeRateRecord
{
    [Key] public Guid ID { get; set; }
    public Guid ExchangeRateID { get; set; }
    public string FromCurrency { get; set; }
    public string ToCurrency { get; set; }
    public decimal Rate { get; set; }
    public string UserName { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ExchangeRateQuery : PageQuery { public string Currency { get; set; } }

public class ReleaseLog
{
    [Key] public Guid ID { get; set; }
    public string Version { get; set; }
    public string Content { get; set; }
    public DateTime CreateTime { get; set; }
}

public class ReleaseLogQuery : PageQuery { public string Version { get; set; } }

public class SysMessage
{
    [Key] public Guid ID { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public DateTime CreateTime { get; set; }
}

/// <summary>随系统消息批量发给会员的问候消息</summary>
public class GreetingMessage
{
    [Key] public Guid ID { get; set; }
    /// <summary>
    /// One row ties a SysMessage to one user, so IsRead is tracked per user rather than on the
    /// message.
    /// </summary>
    public Guid SysMessageID { get; set; }
    public Guid UserID { get; set; }
    public bool IsRead { get; set; }
}

public class MessageQuery : PageQuery { public string Title { get; set; } }
