/*
 * Persists user notification aggregates through the generic AggregateRepository over LucidStore,
 * and issues notification ids from the IdSequence.
 */
using Bratalor.Lucid.Cloud.Domain.UserNotification.Aggregate;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.UserNotification;

public class UserNotificationRepository : AggregateRepository<UserNotificationIdentifier, UserNotificationAggregate, UserNotificationModel>, IUserNotificationRepository
{
    public UserNotificationRepository(LucidStore store)
        : base(store)
    {
    }
}

public class UserNotificationIdGenerator : IUserNotificationIdGenerator
{
    private readonly IdSequence ids;

    public UserNotificationIdGenerator(IdSequence ids)
    {
        this.ids = ids;
    }

    /// <summary>
    /// Each user has its own sequence key, Users/{userId}/UserNotifications. Ids therefore count up
    /// per user, two users can hold the same id, and a full identifier needs both the user id and
    /// the notification id.
    /// </summary>
    public Task<string> GetNextIdAsync(string userId, CancellationToken cancellationToken = default) => ids.NextAsync($"Users/{userId}/UserNotifications");
}
