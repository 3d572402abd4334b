/*
 * A program run bundled with its account name and the full program model, all three required for
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Program.Models;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunWithInvitationDetails
    {
        [Required]
        public ProgramRunModel ProgramRun { get; set; }

        [Required]
        public string AccountName { get; set; }

        [Required]
        public ProgramModel Program { get; set; }
    }
}
