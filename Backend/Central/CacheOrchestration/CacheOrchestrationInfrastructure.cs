/*
 * Gives CacheOrchestration records a reader and a repository over the CentralStore. Both classes
 * only pass the store to the generic orchestration bases and name the identifier and model types
 * those bases work with.
 */
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Commands;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Infrastructure;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using Backend.Central.Common;
using Backend.Host;
using ZettaVision.CloudCore.Domain.Storage;

namespace Backend.Central.CacheOrchestration;

public class CacheOrchestrationReader : OrchestrationReader<CacheOrchestrationIdentifier, CacheOrchestrationModel>, ICacheOrchestrationReader
{
    public CacheOrchestrationReader(CentralStore store)
        : base(store)
    {
    }
}

public class CacheOrchestrationRepository : OrchestrationRepository<CacheOrchestrationIdentifier, CacheOrchestrationModel>, ICacheOrchestrationRepository
{
    public CacheOrchestrationRepository(CentralStore store)
        : base(store)
    {
    }
}
