/*
 * Declares setup orchestration commands: creating with a SetupOrchestrationInputModel and
 * terminating. Unlike the other orchestration handlers here, it has no process or rewind overload.
 */
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.SetupOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.SetupOrchestration.Commands
{
    public interface ISetupOrchestrationCommandHandler
    {
        Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = default);
        Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
