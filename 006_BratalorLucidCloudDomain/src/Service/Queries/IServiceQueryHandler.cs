/*
 * Query contract for services, with seven overloads chosen by query type. They cover paged
 * services and summaries, single lookups by id or name, a details view, and paged aggregate event
 * histories in plain and detailed form.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
namespace Bratalor.Lucid.Cloud.Domain.Service.Queries
{

    public interface IServiceQueryHandler
    {
        Task<PagedResult<ServiceModel>> HandleAsync(ServiceGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<ServiceSummaryModel>> HandleAsync(ServiceGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        Task<ServiceModel> HandleAsync(ServiceGetByIdQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// A lookup by name returns the same ServiceModel type as the lookup by id.
        /// </summary>
        Task<ServiceModel> HandleAsync(ServiceGetByNameQuery query, CancellationToken cancellationToken = default);
        Task<ServiceWithDetailsModel> HandleAsync(ServiceGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Event histories use the shared CloudCore AggregateEventModel types rather than service
        /// models.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(ServiceGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(ServiceGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    }
}
