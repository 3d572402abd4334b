/*
 * Command contract for the setup orchestration. It offers only creation from a
 * SetupOrchestrationInputModel wrapped in the generic OrchestrationCreateRequest, and termination,
 * and both return the SetupOrchestrationModel.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Contracts;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Models;
namespace Bratalor.Lucid.Cloud.Domain.SetupOrchestration.Commands
{

    public interface ISetupOrchestrationCommandHandler
    {
        Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command, CancellationToken cancellationToken = default);
        Task<SetupOrchestrationModel> HandleAsync(SetupOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
    }
}
