using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Models
{
    /// <summary>
    ///     Url options for Purchase Product Button
    /// </summary>
    public class DistributorPurchaseUrlOptionsModel
    {
        public DistributorPurchaseUrlOptionsModel()
        {
            // Custom referral urls are allowed unless this is switched off.
            this.AllowCustomReferralUrl = true;
        }

        /// <summary>
        ///     Url of the webstore to purchase products
        ///     Metatags will be replaced
        /// </summary>
        public string? Url { get; set; }

        /// <summary>
        ///     Url of the webstore to purchase products for doctor
        ///     Replaces url
        /// </summary>
        public string? ReferralUrlTemplate { get; set; }

        [Required] public bool AllowCustomReferralUrl { get; set; }
    }
}
