/*
 * Generic command that binds a customer pro import identifier to a request of type T, which must
 * implement ICustomerProImportRequest. All three arguments go straight to the base, and userId
 * defaults to null.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;

public class CustomerProImportCommand<T> : AggregateCommand<CustomerProImportIdentifier, T> where T : ICustomerProImportRequest
{
    public CustomerProImportCommand(CustomerProImportIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId) { }
}
