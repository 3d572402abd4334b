/*
 * Holds one question answer for a merge, where the question id is required but the result may be
 * omitted.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.QuestionnaireResult.Models 
{
	public class QuestionnaireResultQuestionResultForMergeModel
	{
		[Required]
		public string Id { get ;set; }

		public string Result { get; set; }
	}
}
