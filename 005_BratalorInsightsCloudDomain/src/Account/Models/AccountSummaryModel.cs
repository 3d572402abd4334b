/*
 * A reduced account view with id, name, master client info, an optional business profile, and a
 * license summary in place of the full license.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * Summary (name: Summary; is aggregate: False) */
    public partial class AccountSummaryModel
    {
        [Required]
        public string Id { get; set; }
    
        /// <summary>
        /// Id, Name and MasterClientInfo are Required, while BusinessProfile and License may be
        /// null.
        /// </summary>
        [Required]
        public string Name { get; set; }
    
        [Required]
        public AccountMasterClientInfoModel MasterClientInfo { get; set; }
    
        public AccountBusinessProfileModel BusinessProfile { get; set; }
    
        public AccountLicenseSummaryModel License { get; set; }
    }
}
