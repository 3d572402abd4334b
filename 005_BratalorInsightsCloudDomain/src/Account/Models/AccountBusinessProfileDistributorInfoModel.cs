/*
 * Links a business profile to a distributor by id, with an optional rank id.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * BusinessProfileDistributorInfo (name: BusinessProfileDistributorInfo; is aggregate: False) */
    public partial class AccountBusinessProfileDistributorInfoModel
    {
        /// <summary>
        /// A null or blank DistributorId fails validation, while RankId may be left unset.
        /// </summary>
        [Required]
        public string DistributorId { get; set; }
    
        public string RankId { get; set; }
    }
}
