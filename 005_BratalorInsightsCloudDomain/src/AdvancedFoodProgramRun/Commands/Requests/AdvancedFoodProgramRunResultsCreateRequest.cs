/*
 * Carries an optional top category and a list of food result models; TopCategory is nullable, so
 * it may be left unset.
 */
using System.Collections.Generic;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunResultsCreateRequest :
			IAdvancedFoodProgramRunRequest
	{
		public AdvancedFoodProgramRunFoodCategoryEnum? TopCategory { get; set; }
		public IEnumerable<AdvancedFoodProgramRunResultsFoodModel> Foods { get; set; }
	}
}
