/*
 * Distributor product queries, chosen by overload on the query type. Full models and summaries are
 * listed as PagedResult pages. Lookups by id and by name each return one model, and by id with
 * details returns the extended model. Event queries page through the product aggregate's events,
 * as plain event models or with details, in the same way as the distributor queries.
 */
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;
using Bratalor.Lucid.Cloud.Domain.DistributorProduct.Models;

namespace Bratalor.Lucid.Cloud.Domain.DistributorProduct.Queries;

public interface IDistributorProductQueryHandler
{
    Task<PagedResult<DistributorProductModel>> HandleAsync(DistributorProductGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<DistributorProductSummaryModel>> HandleAsync(DistributorProductGetAllSummariesQuery query, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<DistributorProductModel> HandleAsync(DistributorProductGetByNameQuery query, CancellationToken cancellationToken = default);
    Task<DistributorProductWithDetailsModel> HandleAsync(DistributorProductGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(DistributorProductGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(DistributorProductGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);
}
