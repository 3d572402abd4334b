/*
 * Turns a stored answer string into a readable name based on the question's type. Boolean answers
 * become Yes or No, single-select answers are looked up by id among the given options and replaced
 * with the option's name, and text answers pass through unchanged. Any other question type throws
 * InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOption.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult
{
    public static class QuestionResultNameExtractor
    {
        public static string GetResultName(string result, QuestionModel question, IEnumerable<QuestionOptionModel> questionOptions)
        {
            if (question.Type == QuestionTypeEnum.Boolean)
            {
                return GetBooleanResultName(result);
            }

            if (question.Type == QuestionTypeEnum.SingleSelect)
            {
                return GetSelectResultName(result, question, questionOptions);
            }

            if (question.Type == QuestionTypeEnum.Text)
            {
                return result;
            }

            throw new InvalidOperationException(string.Format("question {0} with the name of {1} has an unknown question type of {2}", question.Id, question.Name, question.Type));
        }

        private static string GetSelectResultName( string result, QuestionModel question, IEnumerable<QuestionOptionModel> questionOptions)
        {
            // SingleOrDefault throws if two options share the result id. A null option list or no
            // match yields null and leads to the error below.
            var option = questionOptions?.SingleOrDefault(q => q.Id == result);

            if (option == null)
            {
                throw new InvalidOperationException("question " + question.Id + " with the name of " + question.Name + " has an unknown question result of " + result);
            }

            return option.Name;
        }

        private static string GetBooleanResultName(string result)
        {
            // Only the exact string "True" counts as yes; "true", null or any other value returns
            // "No".
            if (result == "True")
            {
                return "Yes";
            }

            return "No";
        }
    }
}
