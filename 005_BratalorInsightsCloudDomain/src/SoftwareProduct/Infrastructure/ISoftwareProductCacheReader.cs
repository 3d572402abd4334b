/*
 * Declares the cached reads for software products. A by-id query returns one model, and a get-all
 * query returns a plain sequence rather than a PagedResult. The same two query types also appear
 * on ISoftwareProductQueryHandler.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure
{
  /// <summary>
  /// Provides the cached query handlers for SoftwareProduct.
  /// </summary>
  public interface ISoftwareProductCacheReader
  {
    Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdWithCacheQuery query, CancellationToken cancellationToken = default);
    Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllWithCacheQuery query, CancellationToken cancellationToken = default);
  }
}
