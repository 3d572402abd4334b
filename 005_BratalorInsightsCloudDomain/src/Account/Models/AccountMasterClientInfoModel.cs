/*
 * Describes the account's master client with a name, person info, contact info and an optional
 * image.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * MasterClientInfo (name: MasterClientInfo; is aggregate: False) */
    public partial class AccountMasterClientInfoModel
    {
        /// <summary>
        /// Name must be non-blank and both info models non-null to pass validation. Image may be
        /// null.
        /// </summary>
        [Required]
        public string Name { get; set; }
    
        [Required]
        public ClientPersonInfoModel PersonInfo { get; set; }
    
        [Required]
        public ClientContactInfoModel ContactInfo { get; set; }
    
        public MasterAndHtmlImageModel Image { get; set; }
    }
}
