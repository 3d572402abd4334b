/*
 * A program run paired with its program's required name and an optional program description.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunWithProgramNameModel
    {
        [Required]
        public ProgramRunModel ProgramRun { get; set; }

        [Required]
        public string ProgramName { get; set; }

        public string ProgramDescription { get; set; }
    }
}
