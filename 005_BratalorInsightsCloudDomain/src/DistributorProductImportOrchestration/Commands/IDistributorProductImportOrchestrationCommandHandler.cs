/*
 * Runs a distributor product import as an orchestration, through four overloads that each take a
 * request wrapped in DistributorProductImportOrchestrationCommand<T>. Creation takes the shared
 * OrchestrationCreateRequest carrying a DistributorProductImportOrchestrationCreateInputModel.
 * Rewind and terminate use the shared Orchestration requests, and create, rewind and terminate all
 * return the orchestration model.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.DistributorProductImportOrchestration.Commands
{
    // ReSharper disable once UnusedTypeParameter
#pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorProductImportOrchestrationCommandHandler
#pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorProductImportOrchestrationModel> HandleAsync(DistributorProductImportOrchestrationCommand<OrchestrationCreateRequest<DistributorProductImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Processing returns DistributorProductImportOrchestrationProgressModel rather than the
        /// orchestration model, so it reports progress apart from create, rewind and terminate.
        /// </summary>
        Task<DistributorProductImportOrchestrationProgressModel> HandleAsync(DistributorProductImportOrchestrationCommand<DistributorProductImportOrchestrationProcessImportRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductImportOrchestrationModel> HandleAsync(DistributorProductImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<DistributorProductImportOrchestrationModel> HandleAsync(DistributorProductImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
