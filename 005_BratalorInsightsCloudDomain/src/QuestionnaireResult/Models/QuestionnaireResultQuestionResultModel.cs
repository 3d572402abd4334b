/*
 * Holds one answer in a questionnaire result, where both the question id and its result string are
 * required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models 
{
	public class QuestionnaireResultQuestionResultModel
	{
		[Required]
		public string Id { get ;set; }
		
		[Required]
		public string Result { get; set; }
	}
}
