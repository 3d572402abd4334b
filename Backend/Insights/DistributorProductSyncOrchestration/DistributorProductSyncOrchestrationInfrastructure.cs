/*
 * Gives the distributor product sync orchestration's reader and repository interfaces an
 * implementation over the shared InsightsStore. Neither class adds members: each passes the store
 * to a generic base, InsightsOrchestrationReader or OrchestrationRepository, so whatever reading
 * or saving they do comes from those bases.
 */
using Backend.Host;
using Backend.Insights.Common;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Infrastructure;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Queries;
using Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Insights.DistributorProductSyncOrchestration;

/// <summary>
/// Every query that IDistributorProductSyncOrchestrationReader requires has to be met by the
/// inherited base, keyed by the orchestration identifier.
/// </summary>
public class DistributorProductSyncOrchestrationReader : InsightsOrchestrationReader<DistributorProductSyncOrchestrationIdentifier, DistributorProductSyncOrchestrationModel>, IDistributorProductSyncOrchestrationReader
{
    public DistributorProductSyncOrchestrationReader(InsightsStore store)
        : base(store)
    {
    }
}

/// <summary>
/// Saving and loading come entirely from OrchestrationRepository, typed to the same identifier and
/// model as the reader above.
/// </summary>
public class DistributorProductSyncOrchestrationRepository : OrchestrationRepository<DistributorProductSyncOrchestrationIdentifier, DistributorProductSyncOrchestrationModel>, IDistributorProductSyncOrchestrationRepository
{
    public DistributorProductSyncOrchestrationRepository(InsightsStore store)
        : base(store)
    {
    }
}
