/*
 * Declares the commands for a setup orchestration. Create takes a generic orchestration create
 * request carrying a SetupOrchestrationInputModel, and terminate takes a terminate request. Both
 * return the SetupOrchestrationModel, and both request types come from the shared Orchestration
 * namespace.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.SetupOrchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.SetupOrchestration.Commands
{
  public interface ISetupOrchestrationCommandHandler
  {
    Task<SetupOrchestrationModel> HandleAsync(
      SetupOrchestrationCommand<OrchestrationCreateRequest<SetupOrchestrationInputModel>> command,
      CancellationToken cancellationToken = default);

    Task<SetupOrchestrationModel> HandleAsync(
      SetupOrchestrationCommand<OrchestrationTerminateRequest> command,
      CancellationToken cancellationToken = default);
  }
}
