/*
 * Serves setup orchestration reads through the generic OrchestrationReader over LucidStore. The
 * subclass only fixes the identifier and model types and hands over the store.
 */
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;
using Backend.Host;

namespace Backend.Lucid.SetupOrchestration;

public class SetupOrchestrationReader : OrchestrationReader<SetupOrchestrationIdentifier, SetupOrchestrationModel>, ISetupOrchestrationReader
{
    public SetupOrchestrationReader(LucidStore store)
        : base(store)
    {
    }
}
