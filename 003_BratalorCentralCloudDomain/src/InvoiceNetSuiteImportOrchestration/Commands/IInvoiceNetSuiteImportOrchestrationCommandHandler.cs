/*
 * Drives the invoice import orchestration through four commands. Create takes the core library's
 * generic OrchestrationCreateRequest closed over this feature's input model. Process uses a
 * feature-specific request and returns a process result. Rewind and terminate reuse the core
 * library's request types. Every command is wrapped in the feature's generic command type.
 */
using ZettaVision.CloudCore.Domain.Orchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Models;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImportOrchestration.Commands;

public interface IInvoiceNetSuiteImportOrchestrationCommandHandler
{
	Task<InvoiceNetSuiteImportOrchestrationModel?> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<OrchestrationCreateRequest<InvoiceNetSuiteImportOrchestrationCreateInputModel>> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// Only this overload returns a non-nullable result model.
	/// </summary>
	Task<InvoiceNetSuiteImportOrchestrationProcessResultModel> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<InvoiceNetSuiteImportOrchestrationProcessRequest> command, CancellationToken cancellationToken = default);
	Task<InvoiceNetSuiteImportOrchestrationModel?> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<OrchestrationRewindRequest> command, CancellationToken cancellationToken = default);
	Task<InvoiceNetSuiteImportOrchestrationModel?> HandleAsync(InvoiceNetSuiteImportOrchestrationCommand<OrchestrationTerminateRequest> command, CancellationToken cancellationToken = default);
}
