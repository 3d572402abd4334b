using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Aggregate;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Commands;
using Bratalor.Lucid.Cloud.Domain.UserNotification.Models;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Infrastructure;

/// <summary>
/// Loads and saves UserNotification aggregates.
/// </summary>
public interface IUserNotificationRepository : IAggregateRepository<UserNotificationIdentifier, UserNotificationAggregate, UserNotificationModel>
{
}
