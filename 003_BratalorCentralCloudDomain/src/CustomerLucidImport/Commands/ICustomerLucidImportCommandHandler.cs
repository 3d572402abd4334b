/*
 * Declares the two Lucid import commands, add and rerun, each wrapped in a
 * CustomerLucidImportCommand and each returning the resulting CustomerLucidImportModel, in the
 * same shape as the Compass import handler.
 */
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;

public interface ICustomerLucidImportCommandHandler
{
    Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportCommand<CustomerLucidImportAddRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerLucidImportModel> HandleAsync(CustomerLucidImportCommand<CustomerLucidImportRerunRequest> command, CancellationToken cancellationToken = default);
}
