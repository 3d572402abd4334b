/*
 * Declares the write side for customer import records. Each HandleAsync overload takes the same
 * generic command wrapper closed over a different request type, so the request type alone picks
 * the operation: add, rerun, or rerun for a user. All three return a model that may be null.
 */
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerNetSuiteImport.Commands;

public interface ICustomerNetSuiteImportCommandHandler
{
	Task<CustomerNetSuiteImportModel?> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportAddRequest> command, CancellationToken cancellationToken = default);
	Task<CustomerNetSuiteImportModel?> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunRequest> command, CancellationToken cancellationToken = default);
	Task<CustomerNetSuiteImportModel?> HandleAsync(CustomerNetSuiteImportCommand<CustomerNetSuiteImportRerunForUserRequest> command, CancellationToken cancellationToken = default);
}
