/*
 * Names one question within a section by id, together with its Required flag.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Models
{
    public class QuestionnaireSectionQuestionModel
    {
        [Required]
        public string Id { get; set; }

        [Required]
        public bool Required { get; set; }
    }
}
