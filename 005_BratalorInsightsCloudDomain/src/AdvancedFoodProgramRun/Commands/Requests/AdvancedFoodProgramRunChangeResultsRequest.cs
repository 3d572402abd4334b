/*
 * Carries the results model that the aggregate turns into a new results entity, replacing the old
 * one.
 */
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunChangeResultsRequest : IAdvancedFoodProgramRunRequest
	{
		public AdvancedFoodProgramRunResultsModel Results { get; set; }
	}
}
