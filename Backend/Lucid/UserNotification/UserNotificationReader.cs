/*
 * Answers user notification queries from LucidStore. The by-id path builds a
 * UserNotificationIdentifier from the user id and the notification id, because ids are issued per
 * user and the notification id alone does not pick one document. Lists go through LucidQuery.Find.
 */
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Queries;
using Backend.Host;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.UserNotification;

public class UserNotificationReader : IUserNotificationReader
{
    private readonly LucidStore store;

    public UserNotificationReader(LucidStore store)
    {
        this.store = store;
    }

    /// <summary>The query marks only Id as part of the path; the notification lies under its user (Users/1/UserNotifications/1).</summary>
    public Task<UserNotificationModel> HandleAsync(UserNotificationGetByIdQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(QueryFilter.GetById<UserNotificationModel>(store, new UserNotificationIdentifier(query.UserId, query.Id)));

    /// <summary>
    /// The query goes to Find unchanged, with no predicate added here. Any narrowing to one user
    /// depends on the query and on Find.
    /// </summary>
    public Task<PagedResult<UserNotificationModel>> HandleAsync(UserNotificationGetAllQuery query, CancellationToken cancellationToken = default) =>
        Task.FromResult(LucidQuery.Find<UserNotificationModel>(store, query));
}
