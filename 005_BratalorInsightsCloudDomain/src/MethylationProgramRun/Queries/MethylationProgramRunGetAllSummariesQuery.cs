/*
 * Carries the inputs for listing run summaries in one account: paging settings, the account id and
 * an optional modification-date cutoff.
 */
namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Queries
{
    using ZettaVision.CloudCore.Domain.Models;
    using System;
    using System.ComponentModel.DataAnnotations;

    public class MethylationProgramRunGetAllSummariesQuery
    {
        public PageParametersModel PageParameters { get; set; }

        /// <summary>
        /// DataAnnotations validation fails when this is null, empty or only whitespace.
        /// </summary>
        [Required]
        public string AccountId { get; set; }
        public DateTime? BlobModifiedOnOrAfter { get; set; }
    }
}
