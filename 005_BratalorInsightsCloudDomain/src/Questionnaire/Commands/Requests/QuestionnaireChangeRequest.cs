/*
 * Carries a full replacement of a questionnaire's editable state. Apply copies every field, so
 * omitting Description or Sections clears the stored value, and Archived falls back to false.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests
{
    public class QuestionnaireChangeRequest : IQuestionnaireRequest
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<QuestionnaireSectionRequestModel> Sections { get; set; }

        [Required]
        public bool Archived { get; set; }
    }
}
