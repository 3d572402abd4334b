/*
 * Pairs a sync orchestration identifier with any aggregate request; the handler picks its
 * HandleAsync overload by the request type, such as create, rewind, terminate or process.
 */
namespace Bratalor.Central.Cloud.Domain.SalesforcePartnerSyncOrchestration.Commands;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

public class SalesforcePartnerSyncOrchestrationCommand<T> : AggregateCommand<SalesforcePartnerSyncOrchestrationIdentifier, T> where T : IAggregateRequest
{
    public SalesforcePartnerSyncOrchestrationCommand(SalesforcePartnerSyncOrchestrationIdentifier identifier, T request) : base(identifier, request)
    {
    }
}
