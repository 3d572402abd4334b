/*
 * Reads role sync orchestration records through OrchestrationReader, by id, newest first, or just
 * the newest.
 */
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.RoleSyncOrchestration;

public class RoleSyncOrchestrationReader : OrchestrationReader<RoleSyncOrchestrationIdentifier, RoleSyncOrchestrationModel>, IRoleSyncOrchestrationReader
{
    public RoleSyncOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
