/*
 * Identifies the program run that a report token refers to by account id, id and program id, all
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunReportTokenModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public string ProgramId { get; set; }
    }
}
