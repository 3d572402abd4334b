/*
 * Describes an aggregate-level license as a required sequence of full addon models, plus an
 * optional nullable expiration date and subscription id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountCreateLicenseForAggregateRequest : IAccountRequest
    {
        public DateTime? ExpirationDate { get; set; }

        public string CentralSubscriptionId { get; set; }

        [Required]
        public IEnumerable<AccountLicenseAddonModel> Addons { get; set; }
    }
}
