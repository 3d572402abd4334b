/*
 * Holds one advanced food program run as an aggregate. It carries the owning account, id,
 * concurrency tag and aggregate info, an optional client and its context, the run settings,
 * questionnaire results and scan reference. Once generated, it also holds the results and the
 * results run. The query handler treats a null Results as meaning no report can be made yet.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models
{
    public class AdvancedFoodProgramRunModel : IAggregateModel
    {
        public AdvancedFoodProgramRunModel()
        {
            // Account foods are off for a new run until a caller sets the flag.
            UseAccountFoods = false;
        }

        [Required]
        public string AccountId { get; set; }
        [Required]
        public string Id { get; set; }
        public string? ETag { get; set; }
        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        public string? ClientId { get; set; }
        public ClientContextModel? ClientContext { get; set; }

        [Required]
        public AdvancedFoodProgramRunSettingsModel Settings { get; set; }
        public bool UseAccountFoods { get; set; }
        public IEnumerable<ProgramRunQuestionnaireResultModel>? QuestionnaireResults { get; set; }
        public string? SparkScanId { get; set; }      

        public AdvancedFoodProgramRunResultsModel? Results { get; set; }
        public AdvancedFoodProgramRunResultsRunModel? ResultsRun { get; set; }
        public string? Note { get; set; }
    }
}
