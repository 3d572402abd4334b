/*
 * Declares the Pro import commands: an add request and a rerun request. Each is wrapped in the
 * generic command type, whose type argument selects the overload. Both overloads return a model
 * that may be null.
 */
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;

public interface ICustomerProImportCommandHandler
{
	Task<CustomerProImportModel?> HandleAsync(CustomerProImportCommand<CustomerProImportAddRequest> command, CancellationToken cancellationToken = default);
	Task<CustomerProImportModel?> HandleAsync(CustomerProImportCommand<CustomerProImportRerunRequest> command, CancellationToken cancellationToken = default);
}
