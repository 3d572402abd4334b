/*
 * Names a questionnaire result by Id and the version to give it; Version may be null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunChangeQuestionnaireResultVersionRequest : IAdvancedFoodProgramRunRequest
	{
		[Required]
		public string Id { get; set; }
		public int? Version { get; set; }
	}
}
