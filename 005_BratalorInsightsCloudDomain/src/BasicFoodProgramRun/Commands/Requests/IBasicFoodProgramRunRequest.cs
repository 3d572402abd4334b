using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.BasicFoodProgramRun.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a BasicFoodProgramRunCommand can carry.
    /// </summary>
    public interface IBasicFoodProgramRunRequest : IAggregateRequest
    {
    }
}
