using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.DosageType.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.DosageType.Queries
{
    /// <summary>
    /// DosageType query handler
    /// </summary>
    public interface IDosageTypeQueryHandler
    {
        /// <summary>
        /// Queries DosageType by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<DosageTypeModel> HandleAsync(DosageTypeGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<DosageTypeModel>> HandleAsync(DosageTypeGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all events.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<AggregateEventModel>> HandleAsync(DosageTypeGetAllEventsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets all events together with their details, paged. The overload is chosen by query
        /// type, so this and the plain events overload must keep distinct query classes; the
        /// details model is the richer of the two results.
        /// </summary>
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DosageTypeGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    }
}
