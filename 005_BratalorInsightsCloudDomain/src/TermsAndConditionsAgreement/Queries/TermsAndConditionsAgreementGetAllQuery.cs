/*
 * Paged listing query for agreements, with optional filters on a set of ids, a blob modification
 * time and the archived state; the nullable filters can each be left unset.
 */
using ZettaVision.CloudCore.Domain;
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TermsAndConditionsAgreement.Queries
{
    [IdentifierAttribute("TermsAndConditionsAgreements")]
    public class TermsAndConditionsAgreementGetAllQuery
    {
        public IEnumerable<string> Ids { get; set; }
        public PageParametersModel PageParameters { get; set; }
        public DateTime? BlobModifiedOnOrAfter { get; set; }
        public bool? Archived { get; set; }
    }
}
