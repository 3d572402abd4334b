/*
 * Extends the generic orchestration queries for cache orchestrations with a lookup of the last
 * successful one.
 */
namespace Bratalor.Central.Cloud.Domain.CacheOrchestration.Queries;

using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.CacheOrchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

public interface ICacheOrchestrationQueryHandler : IOrchestrationQueryHandler<CacheOrchestrationModel>
{
    Task<CacheOrchestrationModel> HandleAsync(CacheOrchestrationGetLastSuccessfulQuery query, CancellationToken cancellationToken = default);
}
