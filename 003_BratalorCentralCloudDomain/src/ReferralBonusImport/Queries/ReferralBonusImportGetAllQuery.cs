/*
 * Carries the filters for a paged listing of referral bonus imports. The query handler passes the
 * reader's page back with calculated properties added to each item.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Queries
{
    /// <summary>
    /// Filters for listing referral bonus imports; null fields apply no filter.
    /// </summary>
    [Identifier("ReferralBonusImports")]
    public class ReferralBonusImportGetAllQuery
    {
        /// <summary>
        /// Its ContinuationToken picks up where an earlier page ended.
        /// </summary>
        public PageParametersModel PageParameters { get; set; }
        public string CustomerId { get; set; }
        public string ReferralCustomerId { get; set; }
        public string ReferralRegistrationId { get; set; }
        public ReferralBonusTypeEnum? Type { get; set; }
        /// <summary>
        /// Each date pair is a half-open range: on or after the first bound, and before the second.
        /// </summary>
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public ProcessStatusEnum? Status { get; set; }
        public string SearchText { get; set; }
    }
}
