/*
 * Describes a section in a request. A null Id asks the aggregate to number the section, while an
 * Id that is set must match a section the questionnaire already has.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Models
{
    public class QuestionnaireSectionRequestModel
    {
        public string Id { get; set; }

        public string Name { get; set; }

        [Required]
        public IEnumerable<QuestionnaireSectionQuestionModel> Questions { get; set; }
    }
}
