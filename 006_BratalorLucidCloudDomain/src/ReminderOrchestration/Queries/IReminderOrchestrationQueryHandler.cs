using ZettaVision.CloudCore.Domain.Orchestration.Queries;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Queries;

/// <summary>
/// Query entry point for ReminderOrchestration records.
/// </summary>
public interface IReminderOrchestrationQueryHandler : IOrchestrationQueryHandler<ReminderOrchestrationModel>
{
}
