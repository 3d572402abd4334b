/*
 * Declares the commands that move a customer import orchestration through create, process, rewind
 * and terminate. Create takes a CustomerImportOrchestrationCreateInputModel. Create, rewind and
 * terminate use the generic orchestration request types and return
 * CustomerImportOrchestrationModel. Process has its own request type and returns a separate result
 * model.
 */
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands;

public interface ICustomerImportOrchestrationCommandHandler
{
    Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationCreateRequest<CustomerImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
    Task<CustomerImportOrchestrationProcessResultModel> HandleAsync(CustomerImportOrchestrationCommand<CustomerImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerImportOrchestrationModel> HandleAsync(CustomerImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
