/*
 * Declares the scan count orchestration lifecycle as HandleAsync overloads chosen by the wrapped
 * request type: create with a ScanCountOrchestrationCreateInputModel, two process steps, rewind
 * and terminate.
 */
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.ScanCountOrchestration.Commands
{
    public interface IScanCountOrchestrationCommandHandler
    {
        Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationCreateRequest<ScanCountOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Processing is split into a clinics step and a months step, each with its own request and
        /// its own result model.
        /// </summary>
        Task<ScanCountOrchestrationProcessClinicsResultModel> HandleAsync(ScanCountOrchestrationCommand<ScanCountOrchestrationProcessClinicsRequest> command, CancellationToken cancellationToken = default);
        Task<ScanCountOrchestrationProcessMonthsResultModel> HandleAsync(ScanCountOrchestrationCommand<ScanCountOrchestrationProcessMonthsRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Rewind and terminate use the shared orchestration requests and return the orchestration
        /// model.
        /// </summary>
        Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<ScanCountOrchestrationModel> HandleAsync(ScanCountOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
