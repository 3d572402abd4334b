/*
 * Binds a request of type T to the sync orchestration identifier it targets and hands both to the
 * AggregateCommand base. T must implement IAggregateRequest.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands
{
    public class DistributorProductSyncOrchestrationCommand<T> : AggregateCommand<DistributorProductSyncOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        /// <summary>
        /// Adds no state, so the identifier and request pass to the base unchanged.
        /// </summary>
        public DistributorProductSyncOrchestrationCommand(DistributorProductSyncOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
