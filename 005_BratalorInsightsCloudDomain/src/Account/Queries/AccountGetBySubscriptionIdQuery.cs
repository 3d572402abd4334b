/*
 * Request object whose single SubscriptionId is marked Required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetBySubscriptionIdQuery
    {
        [Required]
        public string SubscriptionId { get; set; }
    }
}
