/*
 * Declares a generic query handler over any OrchestrationModel-derived T whose three HandleAsync
 * overloads mirror IOrchestrationSequentialReader. By-id and last yield one T, and get-all yields
 * a PagedResult of T.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Queries
{
    public interface IOrchestrationQueryHandler<T>
        where T : OrchestrationModel
    {
        Task<T> HandleAsync(OrchestrationSequentialGetByIdQuery query, 
            CancellationToken cancellationToken = default);
        
        Task<PagedResult<T>> HandleAsync(OrchestrationSequentialGetAllQuery query, 
            CancellationToken cancellationToken = default);

        Task<T> HandleAsync(OrchestrationSequentialGetLastQuery query,
            CancellationToken cancellationToken = default);
    }
}
