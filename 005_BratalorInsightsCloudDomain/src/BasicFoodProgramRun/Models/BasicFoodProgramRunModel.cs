/*
 * Stored state of one basic food program run: account and id, ETag and aggregate info, the owning
 * client, display settings, questionnaire results, scan id, computed results, the results run
 * status and a free-text note.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.ProgramRun.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Models
{
    public class BasicFoodProgramRunModel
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

        [Required]
        public BasicFoodProgramRunSettingsModel Settings { get; set; }

        public IEnumerable<ProgramRunQuestionnaireResultModel> QuestionnaireResults { get; set; }

        public string SparkScanId { get; set; }

        /// <summary>
        /// Stays null until results have been generated. While it is null, the query handler
        /// refuses to build a report and answers HasReport as false.
        /// </summary>
        public BasicFoodProgramRunResultsModel Results { get; set; }

        public BasicFoodProgramRunResultsRunModel ResultsRun { get; set; }

        public string Note { get; set; }
    }
}
