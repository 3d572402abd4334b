/*
 * Distributor queries, chosen by overload on the query type. Full models and summaries come as
 * PagedResult pages. Lookups by id, by name and by abbreviation each return one DistributorModel,
 * and by id with details returns a richer model. The event queries page through the aggregate's
 * events, either as plain event models or with details.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.Distributor.Models;

namespace Bratalor.Lucid.Cloud.Domain.Distributor.Queries;

public interface IDistributorQueryHandler
{
    Task<PagedResult<DistributorModel>> HandleAsync(DistributorGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<DistributorSummaryModel>> HandleAsync(DistributorGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    Task<DistributorModel> HandleAsync(DistributorGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<DistributorModel> HandleAsync(DistributorGetByNameQuery query, CancellationToken cancellationToken = default);
    Task<DistributorModel> HandleAsync(DistributorGetByAbbreviationQuery query, CancellationToken cancellationToken = default);
    Task<DistributorWithDetailsModel> HandleAsync(DistributorGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
}
