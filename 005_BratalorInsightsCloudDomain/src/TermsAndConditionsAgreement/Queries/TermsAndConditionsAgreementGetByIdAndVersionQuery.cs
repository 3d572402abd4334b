/*
 * Query for one specific version of an agreement; Version is an int tagged as a Versions
 * identifier alongside the agreement Id.
 */
using ZettaVision.CloudCore.Domain;
using System;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries
{
    public class TermsAndConditionsAgreementGetByIdAndVersionQuery
    {
        [IdentifierAttribute("TermsAndConditionsAgreements")]
        public string Id { get; set; }
        [IdentifierAttribute("Versions")]
        public int Version { get; set; }
    }
}
