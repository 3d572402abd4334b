/*
 * Combines an account with Compass detail data and two sequences of software product models named
 * AdvancedFood and Language.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * SettingsWithDetails (name: SettingsWithDetails; is aggregate: False) */
    public partial class AccountSettingsWithDetailsModel
    {
        [Required]
        public AccountModel Account { get; set; }
    
        public AccountSettingsWithDetailsCompassModel Compass { get; set; }
    
        public IEnumerable<SoftwareProductModel> AdvancedFood { get; set; }
    
        /// <summary>
        /// Account and Language must be non-null to pass validation, though Language may be empty.
        /// Compass and AdvancedFood may be null.
        /// </summary>
        [Required]
        public IEnumerable<SoftwareProductModel> Language { get; set; }
    }
}
