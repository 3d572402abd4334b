/*
 * Carries a subscription id and a new expiration date; because DateTime is a value type, Required
 * only catches a missing SubscriptionId.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountChangeSubscriptionForAggregateRequest : IAccountRequest
    {
        [Required]
        public DateTime ExpirationDate { get; set; }

        [Required]
        public string SubscriptionId { get; set; }
    }
}
