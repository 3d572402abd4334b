/*
 * Pairs an extended-aggregate identifier with one request type and an optional user id. Handlers
 * pass the command's CreatedByUserId on to the repository on insert and update.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricSyncOrchestrationExtended.Commands
{
    public class CustomerMetricSyncOrchestrationExtendedCommand<T> : AggregateCommand<CustomerMetricSyncOrchestrationExtendedIdentifier, T> where T : ICustomerMetricSyncOrchestrationExtendedRequest
    {
        public CustomerMetricSyncOrchestrationExtendedCommand(CustomerMetricSyncOrchestrationExtendedIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
