/*
 * Binds the shared generic aggregate command to the customer import orchestration identifier, so
 * any IAggregateRequest can be sent against one orchestration.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerImportOrchestration.Commands
{
    public class CustomerImportOrchestrationCommand<T> : ZettaVision.CloudCore.Domain.AggregateCommand<CustomerImportOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public CustomerImportOrchestrationCommand(CustomerImportOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
