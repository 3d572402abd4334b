using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a TermsAndConditionsAgreementCommand can carry.
    /// </summary>
    public interface ITermsAndConditionsAgreementRequest : IAggregateRequest
    {
    }
}
