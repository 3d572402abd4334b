/*
 * Has no fields; the aggregate passes it to the current results run.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunResultsRunCompletedRequest :
			IAdvancedFoodProgramRunRequest
	{
	}
}
