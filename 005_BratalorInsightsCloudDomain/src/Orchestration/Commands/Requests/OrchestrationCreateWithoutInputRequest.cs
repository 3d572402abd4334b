using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests
{
    /// <summary>
    /// Orchestration create without input request.
    /// </summary>
    public class OrchestrationCreateWithoutInputRequest : IOrchestrationRequest
    {
    }
}
