/*
 * Holds Compass settings: a required distributor id, optional category and region ids, a nullable
 * display count, a sort order, inventory and services switches, and questionnaire ids to exclude.
 * Implementing IProgramRunSettingsModel lets it be passed through that interface.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * Compass (name: Compass; is aggregate: False) */
    public partial class AccountSettingsCompassModel : IProgramRunSettingsModel
    {
        // Default constructor
        public AccountSettingsCompassModel()
        {
            // IncludeServices starts true, unlike a bool's default, and stays true after
            // deserialization when the input omits it.
            IncludeServices = true;
    
            UseAccountServices = false;
        }
    
        [Required]
        public string DistributorId { get; set; }
    
        public IEnumerable<string> DistributorCategoryIds { get; set; }
    
        public string RegionId { get; set; }
    
        public int? MaxDisplayCount { get; set; }
    
        /// <summary>
        /// Required on Sort and on the bool members always passes. Here only a null or blank
        /// DistributorId fails.
        /// </summary>
        [Required]
        public AccountSettingsCompassSortEnum Sort { get; set; }
    
        [Required]
        public bool UseInventory { get; set; }
    
        public IEnumerable<string> ExcludedQuestionnaireIds { get; set; }
    
        [Required]
        public bool IncludeServices { get; set; }
    
        [Required]
        public bool UseAccountServices { get; set; }
    }
}
