/*
 * Holds questions, option groups and options as three separate flat collections, not nested under
 * each question.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;

namespace Bratalor.Insights.Cloud.Domain.Question.Models
{
    public class QuestionsWithDetailsModel
    {
        public IEnumerable<QuestionModel> Questions { get; set; }

        public IEnumerable<QuestionOptionGroupModel> QuestionOptionGroups { get; set; }

        public IEnumerable<QuestionOptionModel> QuestionOptions { get; set; }
    }
}
