/*
 * Holds the filter, search, paging and ordering options for listing accounts. The constructor
 * makes a new query paged and sorted ascending by customer name. Every other option starts unset,
 * as null or false, until a caller assigns it.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Account.Models;
using Bratalor.Lucid.Cloud.Domain.Common.Models;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    [Identifier("Accounts")]
    public class AccountGetAllQuery
    {
        public AccountGetAllQuery()
        {
            // Paging is on by default, so a caller must set this to false explicitly to turn it
            // off.
            Paged = true;
            // The default sort key and direction together give an ascending customer-name order
            // when the caller sets neither.
            OrderBy = AccountOrderByEnum.CustomerName;
            OrderByDirection = OrderByDirectionEnum.Asc;
        }
        public PageParametersModel PageParameters { get; set; }
        public bool Paged { get; set; }
        public AccountLicenseStatusEnum? LicenseStatus { get; set; }
        public string SearchText { get; set; }
        public DateTime? UtcNow { get; set; }
        public string CustomerId { get; set; }
        public string UserId { get; set; }
        public string SubscriptionId { get; set; }
        public IEnumerable<string> Ids { get; set; }
        public DateTime? ModifiedOnOrAfter { get; set; }
        public DateTime? ModifiedBefore { get; set; }
        public DateTime? CreatedOnOrAfter { get; set; }
        public DateTime? CreatedBefore { get; set; }
        public AccountOrderByEnum OrderBy { get; set; }
        public OrderByDirectionEnum OrderByDirection { get; set; }
        public bool? ExemptFromDeviceLimit { get; set; }
    }
}
