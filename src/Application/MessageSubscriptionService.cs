/*
 * Lists message subscriptions filtered by email substring, newest first and mapped to list DTOs,
 * and deletes them by id. Both methods are marked async but contain no await.
 */
namespace Valrelio.Application;

/// <summary>消息订阅</summary>
public class MessageSubscriptionService : BaseService
{
    public async Task<PageResult<MessageSubscriptionListItemDto>> MessageSubscriptionListPage(MessageSubscriptionListPageQueryViewModel viewModel) =>
        MapPage<MessageSubscription, MessageSubscriptionListItemDto>(Db.Set<MessageSubscription>().Where(s => string.IsNullOrEmpty(viewModel.Email) || s.Email.Contains(viewModel.Email))
            .OrderByDescending(s => s.CreateTime).ToPageResult(viewModel));

    public async Task<string> DelMessageSubscription(Guid id) => Delete<MessageSubscription>(id);
}
