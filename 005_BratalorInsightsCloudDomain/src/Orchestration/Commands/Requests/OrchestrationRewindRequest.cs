using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests
{
    /// <summary>
    /// Orchestration rewind request.
    /// </summary>
    public class OrchestrationRewindRequest : IOrchestrationRequest
    {
        /// <summary>
        /// Gets or sets the reason to rewind.
        /// </summary>
        public string Reason { get; set; }
    }
}
