/*
 * Declares the program query side as six HandleAsync overloads selected by query type. Two mirror
 * IProgramReader, and two return paged aggregate events, with or without details. The cache-named
 * pair mirrors IProgramCacheReader, where get-all returns an IEnumerable instead of a PagedResult.
 * Each overload takes an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Program.Models;

namespace Bratalor.Insights.Cloud.Domain.Program.Queries
{
    public interface IProgramQueryHandler
    {
        Task<ProgramModel> HandleAsync(ProgramGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ProgramModel>> HandleAsync(ProgramGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventModel>> HandleAsync(ProgramGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ProgramGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
        Task<ProgramModel> HandleAsync(ProgramGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<ProgramModel>> HandleAsync(ProgramGetAllWithCacheQuery query, CancellationToken cancellationToken = default);
    }
}
