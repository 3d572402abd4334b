/*
 * Asks the aggregate for a new results run. Enqueue defaults to true, and the aggregate refuses
 * the request while the spark scan id is null.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.MethylationProgramRun.Commands.Requests
{
    public class MethylationProgramRunGenerateResultsRequest : IMethylationProgramRunRequest
    {
        public MethylationProgramRunGenerateResultsRequest()
        {
            Enqueue = true;
        }

        public bool Enqueue { get; set; }
    }
}
