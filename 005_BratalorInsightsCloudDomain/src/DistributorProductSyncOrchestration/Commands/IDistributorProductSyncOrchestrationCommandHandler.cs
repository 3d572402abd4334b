/*
 * Runs the distributor product sync as an orchestration, with each request wrapped in
 * DistributorProductSyncOrchestrationCommand<T>. Create, rewind and terminate use the shared
 * Orchestration requests and return the orchestration model. The Jalreza product sync request
 * returns a DistributorProductSyncOrchestrationChangeModel instead.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductSyncOrchestration.Commands
{
    // ReSharper disable once UnusedTypeParameter
    #pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductSyncOrchestrationCommandHandler
    #pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        /// <summary>
        /// Unlike the import orchestration, creation here uses
        /// OrchestrationCreateWithoutInputRequest, so no input is passed in at start.
        /// </summary>
        Task<DistributorProductSyncOrchestrationModel> HandleAsync(DistributorProductSyncOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductSyncOrchestrationModel> HandleAsync(DistributorProductSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductSyncOrchestrationModel> HandleAsync(DistributorProductSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductSyncOrchestrationChangeModel> HandleAsync(DistributorProductSyncOrchestrationCommand<DistributorProductSyncOrchestrationSyncJalrezaProductsRequest> command, CancellationToken cancellationToken = default);
    }
}
