/*
 * Carries the new note; null or empty clears it.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunChangeNoteRequest : IAdvancedFoodProgramRunRequest
	{
		public string Note { get; set; }
	}
}
