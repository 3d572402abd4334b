/*
 * Declares the software product queries: by id, a paged list, and paged aggregate events with or
 * without details. It adds two cache queries whose types and results match
 * ISoftwareProductCacheReader. Each overload takes an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.AggreateEvent.Models;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries
{
  /// <summary>
  /// Provides the query handlers for SoftwareProduct.
  /// </summary>
  public interface ISoftwareProductQueryHandler
  {
    Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventModel>> HandleAsync(SoftwareProductGetAllEventsQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<AggregateEventWithDetailsModel>> HandleAsync(SoftwareProductGetAllEventsWithDetailsQuery query, CancellationToken cancellationToken = default);

    // CacheManagement
    Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);
    /// <summary>
    /// Has the same query type and sequence result as the cache reader's get-all overload, so an
    /// implementation can hand the call straight to that reader without reshaping the result.
    /// </summary>
    Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllWithCacheQuery query, CancellationToken cancellationToken = default);
  }
}
