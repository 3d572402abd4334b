// Stand-in for the CloudCore framework (ZettaVision.CloudCore.Domain): written from its callers in the six parts.
using ZettaVision.CloudCore.Domain.Exceptions;
using ZettaVision.CloudCore.Domain.Models;
using ZettaVision.CloudCore.Domain.Orchestration.Models;

namespace ZettaVision.CloudCore.Domain.Orchestration.Queries;

public interface IOrchestrationQueryHandler<T>
    where T : OrchestrationModel
{
    Task<T> HandleAsync(OrchestrationSequentialGetByIdQuery query, CancellationToken cancellationToken = default);

    Task<PagedResult<T>> HandleAsync(OrchestrationSequentialGetAllQuery query, CancellationToken cancellationToken = default);

    /// <summary>
    /// The newest orchestration. Unless the handler gives its own, it is the first item of the list (newest
    /// first); none throws ObjectNotFoundException.
    /// </summary>
    async Task<T> HandleAsync(OrchestrationSequentialGetLastQuery query, CancellationToken cancellationToken = default)
    {
        var page = await HandleAsync(new OrchestrationSequentialGetAllQuery { PageParameters = new PageParametersModel { MaxItemCount = 1 } }, cancellationToken).ConfigureAwait(false);
        return page?.Items?.FirstOrDefault() ?? throw new ObjectNotFoundException($"No {typeof(T).Name} found.");
    }
}
