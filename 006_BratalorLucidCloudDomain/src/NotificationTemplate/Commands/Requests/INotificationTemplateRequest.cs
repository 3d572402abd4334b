using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.NotificationTemplate.Commands.Requests;

/// <summary>
/// Marks the requests that NotificationTemplate commands carry.
/// </summary>
public interface INotificationTemplateRequest : IAggregateRequest
{
}
