/*
 * Carries a full settings model that replaces all of the aggregate's current settings.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunChangeSettingsRequest : IAdvancedFoodProgramRunRequest
	{
		[Required]
		public Models.AdvancedFoodProgramRunSettingsModel Settings { get; set; }
	}
}
