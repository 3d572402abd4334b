/*
 * Declares the reader for software products: a by-id query returning one SoftwareProductModel and
 * a list query returning a PagedResult of them. The query type picks the HandleAsync overload.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Insights.Cloud.Domain.SoftwareProduct.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.SoftwareProduct.Infrastructure
{
  /// <summary>
  /// Provides the query handlers for SoftwareProduct.
  /// </summary>
  public interface ISoftwareProductReader
  {
    Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default);
    Task<PagedResult<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default);
  }
}
