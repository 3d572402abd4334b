/*
 * Declares a generic reader for any T derived from OrchestrationModel, with three HandleAsync
 * overloads selected by query type. By-id and last each yield one T, and get-all yields a
 * PagedResult of T. IOrchestrationQueryHandler declares the same three signatures.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Orchestration.Models;
using Bratalor.Insights.Cloud.Domain.Orchestration.Queries;

namespace Bratalor.Insights.Cloud.Domain.Orchestration.Infrastructure
{
    public interface IOrchestrationSequentialReader<T>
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
