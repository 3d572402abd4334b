/*
 * Lists questionnaire summaries for the AdvancedFood settings. The sequence has no validation
 * attribute, so it may be null.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * SettingsDetails.AdvancedFood (name: AccountSettingsWithDetailsAdvancedFoodModel; is aggregate: False) */
    public partial class AccountSettingsWithDetailsAdvancedFoodModel
    {
        public IEnumerable<QuestionnaireSummaryModel> AvailableQuestionnaires { get; set; }
    }
}
