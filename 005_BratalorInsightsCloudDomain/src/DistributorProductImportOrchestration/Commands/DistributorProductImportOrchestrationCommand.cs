/*
 * Binds a request of type T to the import orchestration identifier it targets and hands both
 * unchanged to the AggregateCommand base. The constraint on T lets only IAggregateRequest types be
 * wrapped.
 */
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands
{
    public class DistributorProductImportOrchestrationCommand<T> : AggregateCommand<DistributorProductImportOrchestrationIdentifier, T> where T : IAggregateRequest
    {
        /// <summary>
        /// Adds no state, so the identifier and request are exactly what the base receives.
        /// </summary>
        public DistributorProductImportOrchestrationCommand(DistributorProductImportOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
