/*
 * Declares storage reads for Compass import records. The by-id read has a nullable result and may
 * return null, whereas the query handler declares the same query with a non-nullable result.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Queries;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Infrastructure
{
    public interface ISubscriptionCompassImportReader
    {
        Task<SubscriptionCompassImportModel?> HandleAsync(SubscriptionCompassImportGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<PagedResult<SubscriptionCompassImportModel>> HandleAsync(SubscriptionCompassImportGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
