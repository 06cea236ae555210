/*
 * Saves and deletes follow records, stamping the current user's name only when the record has
 * none.
 */
namespace Valrelio.Application;

/// <summary>单据跟进记录</summary>
public class FollowRecordService : BaseService
{
    public string SaveFollowRecord(FollowRecord model)
    {
        model.UserName ??= Authenticator.CurrentUser?.UserName;
        Save(model);
        return "";
    }

    public string DeleteFollowRecord(int? id) => Delete<FollowRecord>(id);
}
