using ZettaVision.CloudCore.Domain.Storage;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;

namespace Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;

/// <summary>
/// Creates, rewinds and terminates ReminderOrchestration records.
/// </summary>
public interface IReminderOrchestrationRepository : IOrchestrationRepository<ReminderOrchestrationIdentifier, ReminderOrchestrationModel>
{
}
