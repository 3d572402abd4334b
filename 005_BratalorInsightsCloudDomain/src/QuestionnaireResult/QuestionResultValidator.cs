/*
 * Checks a submitted answer string against its question's type and returns quietly when the answer
 * is acceptable. Otherwise it throws InvalidOperationException with a message naming the
 * question's id and name. Text answers are accepted as they are, including null. Boolean answers
 * must be exactly "True" or "False". A single-select answer must be one option id from the
 * question's option group. A multi-select answer must be a comma-separated list of unique option
 * ids from that group.
 */
using System;
using System.Linq;
using Bratalor.Insights.Cloud.Domain.Question.Models;
using Bratalor.Insights.Cloud.Domain.QuestionOptionGroup.Models;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult
{
    public static class QuestionResultValidator
    {
		public static void ValidateQuestionResult(string result, QuestionModel question, QuestionOptionGroupModel questionOptionGroup)
		{
            switch (question.Type)
            {
                case QuestionTypeEnum.Boolean:
                    ValidateBooleanResult(result, question);
                    break;

                case QuestionTypeEnum.SingleSelect:
                    ValidateSingleSelectResult(result, question, questionOptionGroup);
                    break;

                case QuestionTypeEnum.MultiSelect:
                    ValidateMultiSelectResult(result, question, questionOptionGroup);
                    break;

                case QuestionTypeEnum.Text:
					break;
                    
                default:
                    // Any question type not handled above is rejected, including values outside
                    // the enum.
                    throw new InvalidOperationException($"question {question.Id} with the name of {question.Name} has an unknown question type of {question.Type}");
            }
		}

		private static void ValidateBooleanResult(string result, QuestionModel question)
		{
			// The comparison is ordinal and case-sensitive, so "true", "TRUE", an empty string or
			// null all fail.
			if (result != "True" && result != "False")
			{
				throw new InvalidOperationException($"Question Result for question {question.Id} with the name of {question.Name} cannot be {result}.  Valid results for boolean questions are 'True' and 'False'");
			}
		}

		private static void ValidateSingleSelectResult(string result, QuestionModel question, QuestionOptionGroupModel questionOptionGroup)
		{
			// A missing group or an empty option list rejects every answer, whatever the result
			// string is.
			var questionOptionIds = questionOptionGroup?.QuestionOptionIds;

			if (questionOptionIds == null || !questionOptionIds.Any())
            {
				throw new InvalidOperationException($"Question Result for question {question.Id} with the name of {question.Name} cannot be {result}.");
			}
			
			// The set uses exact, case-sensitive matching, so surrounding spaces or different
			// casing make an id fail.
			var resultHashSet = new System.Collections.Generic.HashSet<string>(questionOptionIds);

			if (!resultHashSet.Contains(result))
			{
                throw new InvalidOperationException($"Question Result for question {question.Id} with the name of {question.Name} cannot be {result}. Valid results for this question are {string.Join(", ", questionOptionIds)}");
            }
		}

		private static void ValidateMultiSelectResult(string result, QuestionModel question, QuestionOptionGroupModel questionOptionGroup)
		{
			var questionOptionIds = questionOptionGroup?.QuestionOptionIds;

            if (questionOptionIds == null || !questionOptionIds.Any())
            {
                throw new InvalidOperationException($"Question Result for question {question.Id} with the name of {question.Name} cannot be {result}.");
            }
			
			var resultHashSet = new System.Collections.Generic.HashSet<string>(questionOptionIds);

			var resultIsValid = false;

			if (!string.IsNullOrEmpty(result))
			{
				// The answer is split on commas with no trimming, so "A, B" yields " B", which
				// fails. A trailing comma adds an empty entry.
				var resultIds = result.Split(',');

				if (resultIds.Length > 0)
				{
					// A repeated id such as "A,A" is rejected with its own uniqueness message,
					// before the ids are checked against the options.
					if (resultIds.Length != resultIds.Distinct().Count())
					{
						throw new InvalidOperationException($"Question Result for question {question.Id} with the name of {question.Name} cannot be {result}. Results must be unique.");
					}

					bool allResultIdsValid = true;
					// Every id is checked, and one unknown id makes the whole answer invalid. With
					// options A, B and C, "A,C" passes and "A,D" fails.
					foreach (var resultItem in resultIds)
					{
						if (!resultHashSet.Contains(resultItem))
						{
							allResultIdsValid = false;
						}
					}

					if (allResultIdsValid)
					{
						resultIsValid = true;
					}
				}
			}
			
			// A null or empty result reaches this point with resultIsValid still false and is
			// rejected.
			if (!resultIsValid)
			{
                throw new InvalidOperationException($"Question Result for question {question.Id} with the name of {question.Name} cannot be {result}. Valid results for this question is a comma delimited list of any of the following {string.Join(", ", questionOptionIds)}");
            }
		}
    }
}
