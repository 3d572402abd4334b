using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests
{
    /// <summary>
    /// Orchestration terminate request.
    /// </summary>
    public class OrchestrationTerminateRequest : IOrchestrationRequest
    {
        /// <summary>
        /// Gets or sets the reason to terminate.
        /// </summary>
        public string Reason { get; set; }
    }
}
