/*
 * Report entry for one system: display summary, type, base score, score and required stressors,
 * the report form of the results system model.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.VirtualItem.Models;

namespace Bratalor.Insights.Cloud.Domain.CompassProgramRun.Models
{
    public class CompassProgramRunReportSystemModel
    {
        [Required]
        public VirtualItemDisplaySummaryModel VirtualItem { get; set; }
        [Required]
        public CompassProgramRunResultsSystemTypeEunm Type { get; set; }
        [Required]
        public double BaseScore { get; set; }
        [Required]
        public double Score { get; set; }
        [Required]
        public IEnumerable<CompassProgramRunReportSystemStressorModel> Stressors { get; set; }
        /// <summary>
        /// Optional list with no counterpart in the results system model; it may be null or empty.
        /// </summary>
        public IEnumerable<string> DistributorProductIds { get; set; }
    }
}
