/*
 * Holds the stored state of one compass program run: owning account, optional client and client
 * context, compass settings, questionnaire results, shopping and selection id lists, the computed
 * results and the status of the run that produced them. It implements IAggregateModel, and only
 * AccountId, Id, AggregateInfo and Settings carry [Required] for DataAnnotations validation, so
 * every other member, lists and results included, may be null.
 */
using System.Collections.Generic;
using ZettaVision.CloudCore.Domain.Models;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Account.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunModel 
        : IAggregateModel
    {
        [Required]
        public string AccountId { get; set; }        
        [Required]
        public string Id { get; set; }
        public string ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }
        
        public string ClientId { get; set; }
        public ClientContextModel ClientContext { get; set; }
        /// <summary>
        /// Required here, while the Settings held inside ResultsRun may be null.
        /// </summary>
        [Required]
        public AccountSettingsCompassModel Settings { get; set; }
        public IEnumerable<ProgramRunQuestionnaireResultModel> QuestionnaireResults { get; set; }
        
        public string SparkScanId { get; set; }
        
        public IEnumerable<string> ShoppingList { get; set; }

        public IEnumerable<string> ShoppingListManuallyAdded { get; set; }
        
        public IEnumerable<string> ShoppingListCombined { get; set; }
        
        public IEnumerable<string> SelectedServiceIds { get; set; }

        public IEnumerable<string> SelectedSystemIds { get; set; }

        /// <summary>
        /// Results holds the scores, while ResultsRun holds the run status next to them.
        /// </summary>
        public CompassProgramRunResultsModel Results { get; set; }
        
        public CompassProgramRunResultsRunModel ResultsRun { get; set; }
        
        public string Note { get; set; }        
    }
}
