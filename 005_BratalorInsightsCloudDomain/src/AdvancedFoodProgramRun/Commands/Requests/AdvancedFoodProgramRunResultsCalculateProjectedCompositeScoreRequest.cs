/*
 * Carries only a shopping list, given as a sequence of strings.
 */
using System.Collections.Generic;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunResultsCalculateProjectedCompositeScoreRequest : IAdvancedFoodProgramRunRequest
	{
		public IEnumerable<string> ShoppingList { get; set; }
	}
}
