/*
 * Holds account-level settings: affiliate link, language, time zone, Compass and AdvancedFood
 * settings, per-distributor entries and the communication preference.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * AccountSettingsModel (name: Settings; is aggregate: False) */
    public partial class AccountSettingsModel
    {
        // Default constructor
        public AccountSettingsModel()
        {
            // LanguageId starts as "en", and CommunicationPreference starts as a new object whose
            // method is Email. Compass, AdvancedFood and Distributors stay null until assigned.
            LanguageId = "en";
        
            CommunicationPreference = new AccountSettingsCommunicationPreferenceModel();
        }
    
        public string AffiliateLink { get; set; }
    
        public string LanguageId { get; set; }
    
        public string TimeZoneId { get; set; }
    
        public AccountSettingsCompassModel Compass { get; set; }
    
        public AccountSettingsAdvancedFoodModel AdvancedFood { get; set; }
    
        public IEnumerable<AccountSettingsDistributorModel> Distributors { get; set; }
    
        public AccountSettingsCommunicationPreferenceModel CommunicationPreference { get; set; }
    }
}
