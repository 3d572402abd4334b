/*
 * Describes a stored section. Its Id is marked required, unlike the request model, where Id may be
 * null until the aggregate assigns one.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Models
{
    public class QuestionnaireSectionModel
    {
        [Required]
        public string Id { get; set; }

        public string Name { get; set; }

        [Required]
        public IEnumerable<QuestionnaireSectionQuestionModel> Questions { get; set; }
    }
}
