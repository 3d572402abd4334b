/*
 * Command contract that drives the appointment confirmation orchestration: create one without
 * input, process a batch, rewind or terminate. Each action is selected by the request type wrapped
 * in AppointmentConfirmationOrchestrationCommand. Create, rewind and terminate return the
 * orchestration model, while batch processing returns a batch result model instead.
 */
using System.Threading.Tasks;
using System.Threading;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.AppointmentConfirmationOrchestration.Commands
{
    /// <summary>
    /// Handler for command orchestration
    /// </summary>
    public interface IAppointmentConfirmationOrchestrationCommandHandler
    {
        /// <summary>
        /// Create takes no input model, unlike the article recommendation orchestration, whose
        /// create request carries an input model.
        /// </summary>
        Task<AppointmentConfirmationOrchestrationModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<OrchestrationCreateWithoutInputRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentConfirmationOrchestrationBatchResultModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<AppointmentConfirmationOrchestrationProcessBatchRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentConfirmationOrchestrationModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
        Task<AppointmentConfirmationOrchestrationModel> HandleAsync(AppointmentConfirmationOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
