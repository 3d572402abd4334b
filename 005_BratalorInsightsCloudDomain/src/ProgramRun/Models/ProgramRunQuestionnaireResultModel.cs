/*
 * Identifies a questionnaire result by its required id, with an optional version.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.ProgramRun.Models
{
    public class ProgramRunQuestionnaireResultModel
    {
        [Required]
        public string Id { get; set; }

        public int? Version { get; set; }
    }
}
