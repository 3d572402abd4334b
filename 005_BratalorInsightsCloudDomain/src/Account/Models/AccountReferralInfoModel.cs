/*
 * Pairs an id with a name. Both are Required, so a null or blank value fails validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * ReferralInfo (name: ReferralInfo; is aggregate: False) */
    public partial class AccountReferralInfoModel
    {
        [Required]
        public string Id { get; set; }
    
        [Required]
        public string Name { get; set; }
    }
}
