/*
 * Describes a referral contact: a name summary and phone that DataAnnotations validation requires,
 * plus an optional email.
 */
using Bratalor.Central.Cloud.Domain.Common.Models;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Subscription.Models
{
    public class SubscriptionMetadataReferralModel
    {
        [Required]
        public PersonNameSummaryModel Name { get; set; }

        public string? Email { get; set; }

        [Required]
        public string? Phone { get; set; }
    }
}
