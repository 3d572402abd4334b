/*
 * Carries a new spark scan id, accepted only before results are generated.
 */
namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
	public class AdvancedFoodProgramRunChangeSparkScanIdRequest : IAdvancedFoodProgramRunRequest
	{
		public string SparkScanId { get; set; }
	}
}
