/*
 * A program run together with display details: client name, program name and whether a remote
 * client exists, all required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunWithDetailsModel
    {
        [Required]
        public ProgramRunModel ProgramRun { get; set; }

        [Required]
        public string ClientName { get; set; }

        [Required]
        public string ProgramName { get; set; }

        [Required]
        public bool HasRemoteClient { get; set; }
    }
}
