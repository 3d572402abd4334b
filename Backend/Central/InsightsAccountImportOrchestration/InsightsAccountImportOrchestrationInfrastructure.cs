/*
 * Binds the insights account import orchestration to CentralStore. A repository stores
 * orchestration state and a reader queries it, and both take all their behaviour from the generic
 * orchestration base classes, adding only the identifier and model types.
 */
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.InsightsAccountImportOrchestration.Models;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;
using Backend.Central.Common;
using Backend.Central.SetupOrchestration;

namespace Backend.Central.InsightsAccountImportOrchestration;

public class InsightsAccountImportOrchestrationRepository : OrchestrationRepository<InsightsAccountImportOrchestrationIdentifier, InsightsAccountImportOrchestrationModel>, IInsightsAccountImportOrchestrationRepository
{
    public InsightsAccountImportOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Built on the same CentralStore type as the repository above, so it reads the orchestration
/// records stored there.
/// </summary>
public class InsightsAccountImportOrchestrationReader : OrchestrationReader<InsightsAccountImportOrchestrationIdentifier, InsightsAccountImportOrchestrationModel>, IInsightsAccountImportOrchestrationReader
{
    public InsightsAccountImportOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}
