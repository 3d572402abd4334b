/*
 * Holds AdvancedFood settings: questionnaire ids to exclude and whether to use the account's
 * foods. It implements IProgramRunSettingsModel, so it can be passed where that interface is
 * expected.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * AdvancedFood (name: AdvancedFood; is aggregate: False) */
    public partial class AccountSettingsAdvancedFoodModel : IProgramRunSettingsModel
    {
        // Default constructor
        public AccountSettingsAdvancedFoodModel()
        {
            // This matches the bool default, so UseAccountFoods starts false.
            UseAccountFoods = false;
        }
    
        public IEnumerable<string> ExcludedQuestionnaireIds { get; set; }
    
        [Required]
        public bool UseAccountFoods { get; set; }
    }
}
