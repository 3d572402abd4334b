/*
 * Declares the Compass import reads for callers, taking the same query types as the reader. Here
 * the by-id result is declared non-nullable, and get-all returns a PagedResult.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries
{
    public interface ISubscriptionCompassImportQueryHandler
    {
        Task<SubscriptionCompassImportModel> HandleAsync(SubscriptionCompassImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SubscriptionCompassImportModel>> HandleAsync(SubscriptionCompassImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
