/*
 * Reports that a run's results run failed, with the error text in Error.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunResultsRunErrorRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
        public string Error { get; set; }
    }
}
