/*
 * Pairs an import request with the target import's identifier and an optional acting user id. The
 * handler reads Identifier, Request and CreatedByUserId from it.
 */
using Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerCompassImport.Commands;

public class CustomerCompassImportCommand<T> : AggregateCommand<CustomerCompassImportIdentifier, T> where T : ICustomerCompassImportRequest
{
    public CustomerCompassImportCommand(CustomerCompassImportIdentifier identifier, T request, string? userId = null)
        : base(identifier, request, userId) { }
}
