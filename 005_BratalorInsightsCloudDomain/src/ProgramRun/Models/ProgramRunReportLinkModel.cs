/*
 * Report link for a program run, naming its account id, id and URL, all required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunReportLinkModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }

        [Required]
        public string Url { get; set; }
    }
}
