/*
 * Carries the spark scan id to link. The handler turns an empty string into null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunChangeSparkScanIdRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public string SparkScanId { get; set; }
    }
}
