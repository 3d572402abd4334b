/*
 * Stores reminder orchestration records by handing LucidStore to OrchestrationRepository with this
 * kind's identifier and model types.
 */
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Lucid.ReminderOrchestration;

public class ReminderOrchestrationRepository : OrchestrationRepository<ReminderOrchestrationIdentifier, ReminderOrchestrationModel>, IReminderOrchestrationRepository
{
    public ReminderOrchestrationRepository(LucidStore store)
        : base(store)
    {
    }
}
