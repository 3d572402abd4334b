/*
 * Binds the distributor product import orchestration's identifier and model types to generic
 * reader and repository bases over the shared InsightsStore. Neither class adds behaviour, so all
 * querying and saving come from InsightsOrchestrationReader and OrchestrationRepository.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.DistributorProductImportOrchestration;

/// <summary>
/// Inherits all query handling from InsightsOrchestrationReader.
/// </summary>
public class DistributorProductImportOrchestrationReader : InsightsOrchestrationReader<DistributorProductImportOrchestrationIdentifier, DistributorProductImportOrchestrationModel>, IDistributorProductImportOrchestrationReader
{
    public DistributorProductImportOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Inherits all persistence from OrchestrationRepository; only the store is supplied here.
/// </summary>
public class DistributorProductImportOrchestrationRepository : OrchestrationRepository<DistributorProductImportOrchestrationIdentifier, DistributorProductImportOrchestrationModel>, IDistributorProductImportOrchestrationRepository
{
    public DistributorProductImportOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
