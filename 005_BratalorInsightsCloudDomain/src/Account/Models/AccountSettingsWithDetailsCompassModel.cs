/*
 * Supplies Compass detail data: a sequence of distributor models and one of available
 * questionnaire summaries.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Account.Models
{
    /* PredefinedCodeFileWriter.WritePartialClass()
     * SettingsDetails.Compass (name: SettingsWithDetailsCompassModel; is aggregate: False) */
    public partial class AccountSettingsWithDetailsCompassModel
    {
        /// <summary>
        /// Distributors must be non-null to validate, though it may be empty.
        /// AvailableQuestionnaires may be null.
        /// </summary>
        [Required]
        public IEnumerable<DistributorModel> Distributors { get; set; }
    
        public IEnumerable<QuestionnaireSummaryModel> AvailableQuestionnaires { get; set; }
    }
}
