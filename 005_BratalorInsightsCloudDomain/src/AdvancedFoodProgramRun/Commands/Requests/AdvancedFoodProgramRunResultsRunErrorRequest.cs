/*
 * Carries error text that the aggregate passes to the current results run.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunResultsRunErrorRequest : IAdvancedFoodProgramRunRequest
	{
		public string Error { get; set; }
	}
}
