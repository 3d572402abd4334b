/*
 * Invoice import commands, each selected by the generic command wrapper's request type argument.
 * Add, rerun and completed-for-user return a nullable import model, while refresh-caches returns a
 * bare Task.
 */
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.InvoiceNetSuiteImport.Commands;

public interface IInvoiceNetSuiteImportCommandHandler
{
	Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default);
	Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default);
	/// <summary>
	/// No model comes back here; completion or failure is visible only through the returned Task.
	/// </summary>
	Task HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportRefreshCachesRequest> command, CancellationToken cancellationToken = default);
	Task<InvoiceNetSuiteImportModel?> HandleAsync(InvoiceNetSuiteImportCommand<InvoiceNetSuiteImportCompletedForUserRequest> command, CancellationToken cancellationToken = default);
}
