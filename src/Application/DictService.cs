/*
 * Reads dictionary lines by code, localizes their text, and saves dictionaries together with their
 * lines. Each line may carry LanguageDict, a JSON object mapping language to text, and the
 * language-aware methods swap Text for the entry of the requested language. Saving replaces all
 * lines of a dictionary at once.
 */
using Newtonsoft.Json;

namespace Valrelio.Application;

/// <summary>字典服务</summary>
public class DictService : BaseService
{
    public List<DictLine> GetDictLineList(string dictCode) => GetDictLineList([dictCode]);
    /// <summary>
    /// Lines come grouped by DictCode, then in Sort order within each code.
    /// </summary>
    public List<DictLine> GetDictLineList(string[] dictCodes) => Db.Set<DictLine>().Where(l => dictCodes.Contains(l.DictCode)).OrderBy(l => l.DictCode).ThenBy(l => l.Sort).ToList();

    /// <summary>字典值在某语言下的显示值，没有该语言时用默认显示值</summary>
    public string GetDictTextByLanguage(string dictValue, string dictCode, string language) => GetDictTextByLanguage(dictValue, GetDictLineList(dictCode), language);
    /// <summary>
    /// Passes a null code because the lines are already given; a value with no matching line yields
    /// null.
    /// </summary>
    public string GetDictTextByLanguage(string dictValue, List<DictLine> dictLineList, string language) =>
        GetComboBoxDictLineListByLanguage(null, dictLineList, language).FirstOrDefault(l => l.Value == dictValue)?.Text;

    public List<DictLine> GetComboBoxDictLineListByLanguage(string dictCode, string language) => GetComboBoxDictLineListByLanguage(dictCode, GetDictLineList(dictCode), language);

    /// <summary>把各行的显示值换成 languageDict 中该语言的值</summary>
    public List<DictLine> GetComboBoxDictLineListByLanguage(string dictCode, List<DictLine> dictLineList, string language) =>
        dictLineList.Select(l =>
        {
            // The localized text goes on the line Map produces from a new DictLine, not on l
            // itself.
            var line = Map(l, new DictLine());
            // With LanguageDict {"en":"Red"}, language en gives Red; any other language, a null
            // language or an empty LanguageDict falls back to Text.
            line.Text = (string.IsNullOrEmpty(l.LanguageDict) ? null : JsonConvert.DeserializeObject<Dictionary<string, string>>(l.LanguageDict).GetValueOrDefault(language ?? "")) ?? l.Text;
            return line;
        }).ToList();

    public PageResult<Dict> GetList(DictQuery query) =>
        Db.Set<Dict>().Where(d => (string.IsNullOrEmpty(query.DictCode) || d.DictCode.Contains(query.DictCode)) && (string.IsNullOrEmpty(query.DictName) || d.DictName.Contains(query.DictName)))
            .OrderByDescending(d => d.CreateTime).ToPageResult(query);

    public DictEx GetDict(Guid? dictID) => Get<Dict>(dictID) is { } dict ? Map(dict, new DictEx { Lines = Db.Set<DictLine>().Where(l => l.DictID == dict.ID).OrderBy(l => l.Sort).ToList() }) : null;

    /// <summary>保存字典，并以提交的明细替换原有明细</summary>
    public string SaveDict(DictEx model)
    {
        var id = (Guid)Save(Map(model, Get<Dict>(model.ID) ?? new Dict()));
        // Every submitted line gets a new ID plus the dictionary's ID and code, so lines are
        // re-created on each save.
        Replace<DictLine>(l => l.DictID == id, model.Lines.Select(l => { l.ID = Guid.NewGuid(); l.DictID = id; l.DictCode = model.DictCode; return l; }));
        return "";
    }

    public string DeleteDict(Guid? dictID)
    {
        // Lines go first, so none remain for a deleted dictionary.
        Replace<DictLine>(l => l.DictID == dictID, []);
        return Delete<Dict>(dictID);
    }
}
