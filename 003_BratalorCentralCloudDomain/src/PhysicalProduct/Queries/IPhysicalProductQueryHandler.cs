/*
 * Declares physical product queries, each HandleAsync overload picked by its query type. The plain
 * by-id and get-all reads match IPhysicalProductReader, and further overloads return expanded or
 * detailed models, either directly or from cache.
 */
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using ZettaVision.CloudCore.Domain;
using Bratalor.Chargify.Domain.Component.Models;

namespace Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;

public interface IPhysicalProductQueryHandler
{
    Task<PhysicalProductModel> HandleAsync(PhysicalProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PhysicalProductModel>> HandleAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);
    Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsFromCacheQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// The cached get-all returns a plain IEnumerable, whereas the uncached get-all-with-details
    /// above returns a PagedResult.
    /// </summary>
    Task<IEnumerable<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Returns ComponentModel items from another domain namespace rather than product models, with
    /// no paging.
    /// </summary>
    Task<IEnumerable<ComponentModel>> HandleAsync(PhysicalProductGetAllCharifyComponentsQuery query, CancellationToken cancellationToken = default);
}
