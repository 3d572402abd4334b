/*
 * Declares the read side for distributors, with one HandleAsync overload per query type. It offers
 * single lookups by id or by abbreviation, paged lists of full or summary models, and paged event
 * histories in plain or detailed form.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Insights.Cloud.Domain.Distributor.Models;

namespace Bratalor.Insights.Cloud.Domain.Distributor.Queries
{
    // ReSharper disable once UnusedTypeParameter
#pragma warning disable CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    public interface IDistributorQueryHandler
#pragma warning restore CA1040 // Apskritimų tipų neturėtų būti tuščios sąsajos
    {
        Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<DistributorModel> HandleAsync(DistributorGetByAbbreviationQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<DistributorSummaryModel>> HandleAsync(DistributorGetAllSummariesQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Events come back as AggregateEventModel pages. The next overload returns the same
        /// history as AggregateEventWithDetailsModel pages.
        /// </summary>
        Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorGetAllEventsQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
    }
}
