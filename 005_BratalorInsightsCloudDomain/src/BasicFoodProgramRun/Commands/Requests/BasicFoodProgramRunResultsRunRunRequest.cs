/*
 * Triggers a results run. The handler saves it on the aggregate, then calls the runner.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunResultsRunRunRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
    }
}
