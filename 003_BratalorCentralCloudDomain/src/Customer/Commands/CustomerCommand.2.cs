using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands;

/// <summary>
/// Wraps a customer request with its target identifier; the type constraint keeps non-customer
/// requests out of customer commands.
/// </summary>
public class CustomerCommand<T> : AggregateCommand<CustomerIdentifier, T> where T : ICustomerRequest
{
    /// <summary>
    /// The user id defaults to null when the caller does not pass one.
    /// </summary>
    public CustomerCommand(CustomerIdentifier identifier, T request, string userId = null)
        : base(identifier, request, userId) { }
}
