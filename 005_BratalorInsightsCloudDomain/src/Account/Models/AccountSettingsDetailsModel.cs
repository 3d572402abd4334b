/*
 * Combines an account with related data: its license distributors, Compass and AdvancedFood detail
 * models, and the available languages.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Language.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * SettingsDetails (name: SettingsDetails; is aggregate: False) */
    public partial class AccountSettingsDetailsModel
    {
        [Required]
        public AccountModel Account { get; set; }
    
        public IEnumerable<DistributorModel> LicenseDistributors { get; set; }
    
        public AccountSettingsWithDetailsCompassModel Compass { get; set; }
    
        public AccountSettingsWithDetailsAdvancedFoodModel AdvancedFood { get; set; }
    
        /// <summary>
        /// AvailableLanguages must be non-null to validate, but an empty sequence passes. The
        /// Compass and AdvancedFood parts may be null.
        /// </summary>
        [Required]
        public IEnumerable<LanguageModel> AvailableLanguages { get; set; }
    }
}
