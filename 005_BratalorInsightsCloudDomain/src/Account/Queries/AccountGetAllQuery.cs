/*
 * Request object bundling page parameters with many optional criteria: ids, user and customer ids,
 * referral and subscription values, license status, flags and date bounds. Nullable members can
 * stay null to carry no value. Paged is the only member the constructor sets, and it sets it to
 * true.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    [Identifier("Accounts")]
    public class AccountGetAllQuery
    {
        public AccountGetAllQuery()
        {
            this.Paged = true;
        }

        public PageParametersModel PageParameters { get; set; }

        public string CustomerId { get; set; }

        public string UserId { get; set; }

        public IEnumerable<string> UserIds { get; set; }

        public string ReferralCode { get; set; }

        public string SearchText { get; set; }

        public IEnumerable<string> Ids { get; set; }

        public Models.AccountGetAllSortEnum? Sort { get; set; }

        public string StripeCustomerId { get; set; }

        public string SubscriptionId { get; set; }

        public bool? HasSubscriptionId { get; set; }

        /// <summary>
        /// LicenseStatus and LicenseStatuses are separate members; this type neither merges them
        /// nor checks one against the other.
        /// </summary>
        public Models.AccountLicenseStatusEnum? LicenseStatus { get; set; }

        public IEnumerable<Models.AccountLicenseStatusEnum> LicenseStatuses { get; set; }

        public bool? HasPaidAddon { get; set; }

        public bool? IsProfessional { get; set; }

        public bool? HasProReferredBy { get; set; }

        /// <summary>
        /// Pairs with ProReferredByDateBefore as an on-or-after bound and a before bound; nothing
        /// here checks their order.
        /// </summary>
        public DateTime? ProReferredByDateOnOrAfter { get; set; }

        public DateTime? ProReferredByDateBefore { get; set; }

        public DateTime? UtcNow { get; set; }

        public bool Paged { get; set; }

        public DateTime? CreatedOnOrAfter { get; set; }
    }
}
