/*
 * Request object whose single ReferralCode is marked Required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Queries
{
    public class AccountGetByReferralCodeQuery
    {
        [Required]
        public string ReferralCode { get; set; }
    }
}
