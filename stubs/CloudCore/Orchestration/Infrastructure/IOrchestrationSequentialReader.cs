// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Orchestration.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Queries;

namespace ZettaVision.CloudCore.Domain.Orchestration.Infrastructure;

/// <summary>Reads the orchestrations of one kind, kept in sequence: by id, as a page (newest first), or the newest.</summary>
public interface IOrchestrationSequentialReader<T>
    where T : OrchestrationModel
{
    Task<T> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<T>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

    Task<T> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default);
}
