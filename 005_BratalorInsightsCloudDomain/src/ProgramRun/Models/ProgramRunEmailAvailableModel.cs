/*
 * Reports whether an email is available, with Email and Available required and a nullable UsedAs
 * that may be left out.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunEmailAvailableModel
    {
        [Required]
        public string Email { get; set; }

        [Required]
        public bool Available { get; set; }

        public ProgramRunEmailAvailableUsedAsEnum? UsedAs { get; set; }
    }
}
