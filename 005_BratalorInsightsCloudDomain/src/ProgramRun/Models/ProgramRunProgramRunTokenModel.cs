/*
 * Wraps a single program run token string, required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunProgramRunTokenModel
    {
        [Required]
        public string ProgramRunToken { get; set; }
    }
}
