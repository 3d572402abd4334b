using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DosageInterval.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageInterval.Queries
{
    /// <summary>
    /// DosageInterval query handler
    /// </summary>
    public interface IDosageIntervalQueryHandler
    {
        /// <summary>
        /// Queries DosageInterval by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<DosageIntervalModel> HandleAsync(DosageIntervalGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<DosageIntervalModel>> HandleAsync(DosageIntervalGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all events.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<AggregateEventModel>> HandleAsync(DosageIntervalGetAllEventsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all events together with their details, paged, unlike the plain events overload
        /// which returns AggregateEventModel only. The overload is picked by the query type, so a
        /// new event query needs its own query class and signature here.
        /// </summary>
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DosageIntervalGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    }
}
