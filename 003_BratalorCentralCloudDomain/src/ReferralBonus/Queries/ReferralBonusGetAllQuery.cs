/*
 * Carries the filters, search text and paging options for listing referral bonuses; every member
 * is a plain settable property with no checks, so any combination, including all null, can be
 * passed on.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;

namespace Bratalor.Central.Cloud.Domain.ReferralBonus.Queries
{
    [Identifier("ReferralBonuses")]
    public class ReferralBonusGetAllQuery
    {
        public string BonusSubscriptionId { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public string CustomerId { get; set; }

        public IEnumerable<string> CustomerIdsOrReferralCustomerIds { get; set; }
        
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// Defaults to true, so a new query is paged unless a caller sets it to false.
        /// </summary>
        public bool Paged { get; set; } = true;

        public string SearchText { get; set; }

        public ReferralBonusTypeEnum? Type { get; set; }
    }
}
