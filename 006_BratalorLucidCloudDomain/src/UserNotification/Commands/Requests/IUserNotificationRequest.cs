using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.UserNotification.Commands.Requests;

/// <summary>
/// Marks the requests that UserNotification commands carry.
/// </summary>
public interface IUserNotificationRequest : IAggregateRequest
{
}
