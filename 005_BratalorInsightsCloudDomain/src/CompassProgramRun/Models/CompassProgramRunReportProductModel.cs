/*
 * A product entry in the report: a product display summary with overall, emotional, functional and
 * energetic scores, a Main flag and optional per-system scores.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunReportProductModel
    {
        [Required]
        public DistributorProductDisplaySummaryModel DistributorProduct { get; set; }
        [Required]
        public double Score { get; set; }
        [Required]
        public double Emotional { get; set; }
        [Required]
        public double Functional { get; set; }
        [Required]
        public double Energetic { get; set; }
        /// <summary>
        /// No constructor default here, so Main starts false, unlike the results product model,
        /// which starts it true.
        /// </summary>
        [Required]
        public bool Main { get; set; }
        public IEnumerable<CompassProgramRunResultsProductSystemScoreModel> SystemScores { get; set; }
    }
}
