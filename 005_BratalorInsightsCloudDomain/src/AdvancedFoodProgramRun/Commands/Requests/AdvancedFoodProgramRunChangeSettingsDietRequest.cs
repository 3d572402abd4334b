/*
 * Carries a new diet; the aggregate keeps the other current settings and replaces only the diet.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Models;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunChangeSettingsDietRequest : IAdvancedFoodProgramRunRequest
	{
		[Required]
		public AdvancedFoodProgramRunDietEnum Diet { get; set; }
	}
}
