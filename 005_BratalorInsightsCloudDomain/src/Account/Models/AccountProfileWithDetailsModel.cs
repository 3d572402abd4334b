/*
 * Bundles an account, its user model and its business profile details into one object. All three
 * are Required, so validation fails if any is null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.User.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * ProfileWithDetails (name: ProfileWithDetails; is aggregate: False) */
    public partial class AccountProfileWithDetailsModel
    {
        [Required]
        public AccountModel Account { get; set; }
    
        [Required]
        public UserModel User { get; set; }
    
        [Required]
        public AccountBusinessProfileDetailsModel BusinessProfileDetails { get; set; }
    }
}
