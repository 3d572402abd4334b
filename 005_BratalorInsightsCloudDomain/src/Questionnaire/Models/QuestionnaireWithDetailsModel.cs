/*
 * Bundles a questionnaire model with related client context, questions, question option groups and
 * question options in one object. Nothing here links them together or checks that they match.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.Client.Models;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;

namespace Bratalor.Insights.Cloud.Domain.Questionnaire.Models
{
    public class QuestionnaireWithDetailsModel
    {
        public QuestionnaireModel Questionnaire { get; set; }

        public ClientContextModel ClientContext { get; set; }

        public IEnumerable<QuestionModel> Questions { get; set; }

        public IEnumerable<QuestionOptionGroupModel> QuestionOptionGroups { get; set; }

        public IEnumerable<QuestionOptionModel> QuestionOptions { get; set; }
    }
}
