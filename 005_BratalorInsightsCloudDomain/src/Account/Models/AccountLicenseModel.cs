/*
 * Describes an account's license: expiration dates, subscription and customer ids, status,
 * add-ons, price, and program, feature and distributor ids.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * License (name: License; is aggregate: False) */
    public partial class AccountLicenseModel
    {
        public AccountLicenseExpirationModel Expiration { get; set; }
    
        public string SubscriptionId { get; set; }
    
        public string StripeCustomerId { get; set; }
    
        public string CentralSubscriptionId { get; set; }
    
        /// <summary>
        /// Required on the enum, bool and decimal members always passes since those types cannot be
        /// null. An unset Price is 0.
        /// </summary>
        [Required]
        public AccountLicenseStatusEnum Status { get; set; }
    
        /// <summary>
        /// Addons must be non-null, but an empty sequence still passes, because Required does not
        /// check the count.
        /// </summary>
        [Required]
        public IEnumerable<AccountLicenseAddonModel> Addons { get; set; }
    
        [Required]
        public bool IsProfessional { get; set; }
    
        public IEnumerable<string> ProgramIds { get; set; }
    
        public IEnumerable<string> FeatureIds { get; set; }
    
        [Required]
        public decimal Price { get; set; }
    
        public IEnumerable<string> DistributorIds { get; set; }
    }
}
