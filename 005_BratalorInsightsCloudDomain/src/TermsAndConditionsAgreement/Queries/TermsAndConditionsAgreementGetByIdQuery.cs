/*
 * Query that names one agreement by Id, tagged with the agreements collection attribute.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries
{
    public class TermsAndConditionsAgreementGetByIdQuery
    {
        [IdentifierAttribute("TermsAndConditionsAgreements")]
        public string Id { get; set; }
    }
}
