/*
 * Names the subscription identifier to look up an account by; validation marks it as required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Account.Queries
{
    public class AccountGetBySubscriptionIdQuery
    {
        [Required]
        public string SubscriptionId { get; set; }
    }
}
