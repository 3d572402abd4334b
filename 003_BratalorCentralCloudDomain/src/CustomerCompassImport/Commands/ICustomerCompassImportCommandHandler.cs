/*
 * Declares the two Compass import commands, add and rerun, each wrapped in a
 * CustomerCompassImportCommand and each returning the resulting CustomerCompassImportModel.
 */
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;

public interface ICustomerCompassImportCommandHandler
{
    Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportAddRequest> command, CancellationToken cancellationToken = default);
    Task<CustomerCompassImportModel> HandleAsync(CustomerCompassImportCommand<CustomerCompassImportRerunRequest> command, CancellationToken cancellationToken = default);
}
