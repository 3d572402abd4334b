/*
 * Starts a results run when the aggregate's checks pass; Enqueue defaults to true.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunGenerateResultsRequest : IAdvancedFoodProgramRunRequest
	{
		public AdvancedFoodProgramRunGenerateResultsRequest()
		{
			Enqueue = true;
		}

		public bool Enqueue { get; set; }
	}
}
