using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands.Requests
{
    /// <summary>
    /// Marks the requests that a cache orchestration command can carry.
    /// </summary>
    public interface ICacheOrchestrationRequest : IOrchestrationRequest
    {
    }
}
