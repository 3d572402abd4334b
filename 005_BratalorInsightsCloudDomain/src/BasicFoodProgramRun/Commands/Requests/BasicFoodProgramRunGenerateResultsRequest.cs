/*
 * Asks for results to be generated. Enqueue defaults to true, which makes the handler queue a
 * results run after saving.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunGenerateResultsRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public BasicFoodProgramRunGenerateResultsRequest()
        {
            this.Enqueue = true;
        }

        public bool Enqueue { get; set; }
    }
}
