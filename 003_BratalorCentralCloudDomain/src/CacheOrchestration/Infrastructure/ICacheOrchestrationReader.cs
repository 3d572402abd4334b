using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Infrastructure
{
    /// <summary>
    /// Reads stored cache orchestration runs.
    /// </summary>
    public interface ICacheOrchestrationReader : IOrchestrationSequentialReader<CacheOrchestrationModel>
    {
    }
}
