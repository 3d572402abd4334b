/*
 * Pairs a program run's required account id and id with a flag telling whether it has a report.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunHasReportModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        public bool HasReport { get; set; }
    }
}
