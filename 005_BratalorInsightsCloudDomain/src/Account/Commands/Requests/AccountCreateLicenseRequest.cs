/*
 * Describes a license by addon id strings rather than addon models, with an optional expiration
 * date and subscription id; nothing here is marked Required.
 */
using System;
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateLicenseRequest : IAccountRequest
    {
        public DateTime? ExpirationDate { get; set; }

        public string CentralSubscriptionId { get; set; }

        public IEnumerable<string> AddonIds { get; set; }
    }
}
