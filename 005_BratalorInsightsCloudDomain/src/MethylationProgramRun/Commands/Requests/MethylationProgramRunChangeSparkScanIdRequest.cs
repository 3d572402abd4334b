/*
 * Carries a new scan id. The aggregate refuses it once a results run exists, and stores empty as
 * null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunChangeSparkScanIdRequest : IMethylationProgramRunRequest
    {
        public string SparkScanId { get; set; }
    }
}
