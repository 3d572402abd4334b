using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Storage;

namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Infrastructure
{
    /// <summary>
    /// Creates, rewinds and terminates cache orchestration runs.
    /// </summary>
    public interface ICacheOrchestrationRepository : IOrchestrationRepository<CacheOrchestrationIdentifier, CacheOrchestrationModel>
    {
    }
}
