/*
 * Wraps any aggregate request with the identifier of the subscription import orchestration it
 * targets. The constructor hands both, unchanged, to the AggregateCommand base and adds no
 * behaviour of its own.
 */
using Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.SubscriptionImportOrchestration.Commands
{
    public class SubscriptionImportOrchestrationCommand<T> : AggregateCommand<SubscriptionImportOrchestrationIdentifier, T>
        where T : IAggregateRequest
    {
        public SubscriptionImportOrchestrationCommand(SubscriptionImportOrchestrationIdentifier identifier, T request) : base(identifier, request)
        {
        }
    }
}
