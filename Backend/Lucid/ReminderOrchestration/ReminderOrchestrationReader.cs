/*
 * Reads reminder orchestration records through OrchestrationReader, by id, newest first, or just
 * the newest.
 */
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.ReminderOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.ReminderOrchestration;

public class ReminderOrchestrationReader : OrchestrationReader<ReminderOrchestrationIdentifier, ReminderOrchestrationModel>, IReminderOrchestrationReader
{
    public ReminderOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
