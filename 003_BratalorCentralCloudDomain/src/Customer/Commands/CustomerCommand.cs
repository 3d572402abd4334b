/*
 * Pairs a customer identifier with a request whose type implements ICustomerRequest, and passes
 * both to AggregateCommand along with an optional user id.
 */
using Bratalor.Central.Cloud.Domain.Customer.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.Customer.Commands
{
    public class CustomerCommand<T> : AggregateCommand<CustomerIdentifier, T>
        where T : ICustomerRequest
    {
        public CustomerCommand(CustomerIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
