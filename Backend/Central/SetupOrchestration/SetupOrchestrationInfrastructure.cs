/*
 * Connects the setup orchestration's repository and reader interfaces to Central's document store.
 * Both classes hand the CentralStore to the generic orchestration bases, which do all storage and
 * reading for models keyed by SetupOrchestrationIdentifier.
 */
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using Backend.Central.Common;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.SetupOrchestration;

public class SetupOrchestrationRepository : OrchestrationRepository<SetupOrchestrationIdentifier, SetupOrchestrationModel>, ISetupOrchestrationRepository
{
    public SetupOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

public class SetupOrchestrationReader : OrchestrationReader<SetupOrchestrationIdentifier, SetupOrchestrationModel>, ISetupOrchestrationReader
{
    public SetupOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
