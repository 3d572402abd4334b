using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Reminder.Commands.Requests;

/// <summary>
/// Marks the requests that Reminder commands carry.
/// </summary>
public interface IReminderRequest : IAggregateRequest
{
}
