/*
 * Pairs an orchestration identifier with any IAggregateRequest as one command; the constructor
 * passes null as the base class's third string argument, so only the identifier and request are
 * supplied.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
namespace Bratalor.Central.Cloud.Domain.SubscriptionServiceCreditNetSuiteImportOrchestration.Commands
{
    public class SubscriptionServiceCreditNetSuiteImportOrchestrationCommand<T> : AggregateCommand<SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier, T>
            where T : IAggregateRequest
    {
        public SubscriptionServiceCreditNetSuiteImportOrchestrationCommand(
                        SubscriptionServiceCreditNetSuiteImportOrchestrationIdentifier identifier,
                        T request)
                    : base(identifier, request, (string)null)
        {
        }
    }
}
