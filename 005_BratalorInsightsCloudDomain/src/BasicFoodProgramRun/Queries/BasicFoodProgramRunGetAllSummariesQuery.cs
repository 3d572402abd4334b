/*
 * Page request for the run summaries of one account. When BlobModifiedOnOrAfter is set, the
 * handler keeps only summaries whose blob was modified on or after that time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Queries
{
    [Identifier(EntityNames.BasicFoodProgramRuns)]
    public class BasicFoodProgramRunGetAllSummariesQuery
    {
        public PageParametersModel PageParameters { get; set; }

        [Required]
        public string AccountId { get; set; }

        public DateTime? BlobModifiedOnOrAfter { get; set; }

    }
}
