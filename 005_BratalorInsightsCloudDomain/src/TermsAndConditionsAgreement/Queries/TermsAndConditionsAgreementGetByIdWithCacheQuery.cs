/*
 * Same shape as the plain by-id query, but as a separate type it reaches the reader through its
 * own HandleAsync overload.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries
{
    public class TermsAndConditionsAgreementGetByIdWithCacheQuery
    {
        [IdentifierAttribute("TermsAndConditionsAgreements")]
        public string Id { get; set; }
    }
}
