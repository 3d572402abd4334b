/*
 * Generic command that pairs an agreement identifier, a request restricted to
 * ITermsAndConditionsAgreementRequest and the acting user id, passing all three unchanged to
 * AggregateCommand; the handler picks its overload by the request type.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands
{
    public class TermsAndConditionsAgreementCommand<TRequest> : AggregateCommand<TermsAndConditionsAgreementIdentifier, TRequest> 
        where TRequest : ITermsAndConditionsAgreementRequest
    {
        public TermsAndConditionsAgreementCommand(TermsAndConditionsAgreementIdentifier identifier, TRequest request, string userId) :
            base(identifier, request, userId)

        {
        }
    }
}
