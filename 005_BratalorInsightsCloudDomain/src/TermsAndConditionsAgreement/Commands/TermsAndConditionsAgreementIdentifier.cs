/*
 * Identifier for an agreement that holds the Id and, optionally, an ETag from the
 * AggregateIdentifier base; the sealed override attaches the collection attribute to Id and
 * prevents subclasses from overriding it again.
 */
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Commands
{
    public class TermsAndConditionsAgreementIdentifier : AggregateIdentifier
    {
        public TermsAndConditionsAgreementIdentifier()
        {
        }

        public TermsAndConditionsAgreementIdentifier(string id)
        {
            Id = id;
        }

        public TermsAndConditionsAgreementIdentifier(string id, string eTag)
        {
            Id = id;
            ETag = eTag;
        }

        [IdentifierAttribute("TermsAndConditionsAgreements")]
        public sealed override string Id { get; set; }
    }
}
