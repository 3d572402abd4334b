using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.AdvancedFoodProgramRun.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a AdvancedFoodProgramRunCommand can carry.
    /// </summary>
    public interface IAdvancedFoodProgramRunRequest : IAggregateRequest
    {
    }
}
