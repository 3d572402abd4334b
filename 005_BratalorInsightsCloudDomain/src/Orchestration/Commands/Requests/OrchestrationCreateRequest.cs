using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Commands.Requests
{
    /// <summary>
    /// Orchestration create request.
    /// </summary>
    /// <typeparam name="T">Generic parameter of model for instance.</typeparam>
    public class OrchestrationCreateRequest<T> : IOrchestrationRequest where T : class
    {
        /// <summary>
        /// Gets or sets the instance.
        /// </summary>
        public T Input { get; set; }
    }
}
