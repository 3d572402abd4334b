/*
 * Query contract for systems, with seven overloads picked by query type and shaped like the
 * service queries. They cover paged systems and summaries, lookups by id or name, a details view,
 * and paged event histories.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.System.Models;
namespace Bratalor.Lucid.Cloud.Domain.System.Queries
{

    public interface ISystemQueryHandler
    {
        Task<PagedResult<SystemModel>> HandleAsync(SystemGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SystemSummaryModel>> HandleAsync(SystemGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<SystemModel> HandleAsync(SystemGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<SystemModel> HandleAsync(SystemGetByNameQuery query, CancellationToken cancellationToken = default);
        Task<SystemWithDetailsModel> HandleAsync(SystemGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Event histories are paged AggregateEventModel or AggregateEventWithDetailsModel values
        /// from the CloudCore library, not system models.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(SystemGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(SystemGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    }
}
