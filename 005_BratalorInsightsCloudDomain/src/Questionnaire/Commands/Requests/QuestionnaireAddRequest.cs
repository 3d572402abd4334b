/*
 * Carries the fields for adding a questionnaire: a required name, an optional description and
 * optional sections. The id comes separately, on the command's identifier.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Questionnaire.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Commands.Requests
{
    public class QuestionnaireAddRequest : IQuestionnaireRequest
    {
        [Required]
        public string Name { get; set; }

        public string Description { get; set; }

        public IEnumerable<QuestionnaireSectionRequestModel> Sections { get; set; }
    }
}
