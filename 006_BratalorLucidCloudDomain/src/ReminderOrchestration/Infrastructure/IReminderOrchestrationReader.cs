using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;

/// <summary>
/// Reads ReminderOrchestration records.
/// </summary>
public interface IReminderOrchestrationReader : IOrchestrationSequentialReader<ReminderOrchestrationModel>
{
}
