/*
 * Edits language nodes and their tags. Nodes are paged newest first with an optional name
 * substring filter, and tags are read per node, sorted by key and then by language.
 */
namespace Valrelio.Application;

/// <summary>语言节点与标签</summary>
public class LangNodeService : BaseService
{
    public PageResult<LangNode> GetLangNodeList(LangNodeQuery query) =>
        Db.Set<LangNode>().Where(n => string.IsNullOrEmpty(query.NodeName) || n.NodeName.Contains(query.NodeName)).OrderByDescending(n => n.CreateTime).ToPageResult(query);

    public LangNode GetLangNode(Guid? nodeId) => Get<LangNode>(nodeId);
    public Guid? SaveLangNode(LangNode param) => (Guid)Save(param);
    public string DelLangNode(Guid? nodeid) => Delete<LangNode>(nodeid);
    public string DelLangTag(Guid? tagid) => Delete<LangTag>(tagid);

    /// <summary>某语言节点下的标签</summary>
    public List<LangTag> GetLangTagList(Guid? tagID) => Db.Set<LangTag>().Where(t => t.NodeID == tagID).OrderBy(t => t.TagKey).ThenBy(t => t.Language).ToList();

    public string SaveLangTag(List<LangTag> list)
    {
        // Tags are saved one at a time. The result is "" for any list, including an empty one.
        list.ForEach(t => Save(t));
        return "";
    }
}
