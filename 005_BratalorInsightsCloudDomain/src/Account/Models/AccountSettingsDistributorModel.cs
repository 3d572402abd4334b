/*
 * Ties settings to one distributor id, with an optional referral code and custom referral url.
 * Only Id is Required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * Settings.Distributor (name: AccountSettingsDistributor; is aggregate: False) */
    public partial class AccountSettingsDistributorModel
    {
        [Required]
        public string Id { get; set; }
    
        public string ReferralCode { get; set; }
    
        public string CustomReferralUrl { get; set; }
    }
}
