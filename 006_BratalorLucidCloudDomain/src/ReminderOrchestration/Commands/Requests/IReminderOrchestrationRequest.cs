using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands.Requests;

/// <summary>
/// Marks the requests that ReminderOrchestration commands carry.
/// </summary>
public interface IReminderOrchestrationRequest : IAggregateRequest
{
}
