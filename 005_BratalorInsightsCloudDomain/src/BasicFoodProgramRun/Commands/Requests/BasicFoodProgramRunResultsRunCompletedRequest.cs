/*
 * Marks a run's results run as completed and carries no data.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    public class BasicFoodProgramRunResultsRunCompletedRequest : IBasicFoodProgramRunRequest, IAggregateRequest
    {
    }
}
