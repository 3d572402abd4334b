/*
 * Command contract for the role sync orchestration. It is created with the generic
 * OrchestrationCreateRequest carrying a RoleSyncOrchestrationCreateInputModel, processed with a
 * domain-specific request, and rewound or terminated with the shared CloudCore orchestration
 * requests.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Contracts;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Models;
namespace Bratalor.Lucid.Cloud.Domain.RoleSyncOrchestration.Commands
{

    public interface IRoleSyncOrchestrationCommandHandler
    {
        /// <summary>
        /// Create, rewind and terminate reuse request types from ZettaVision.CloudCore. Only the
        /// process request is defined in this domain.
        /// </summary>
        Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationCommand<OrchestrationCreateRequest<RoleSyncOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This is the only overload that returns RoleSyncOrchestrationProgressModel instead of
        /// RoleSyncOrchestrationModel.
        /// </summary>
        Task<RoleSyncOrchestrationProgressModel> HandleAsync(RoleSyncOrchestrationCommand<RoleSyncOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
        Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<RoleSyncOrchestrationModel> HandleAsync(RoleSyncOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
