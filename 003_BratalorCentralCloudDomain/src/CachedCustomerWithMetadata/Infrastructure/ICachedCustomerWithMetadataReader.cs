/*
 * Reads cached customers with metadata either singly by id or as a paged list, the overload being
 * picked by the query type.
 */
using System.Threading;
using System.Threading.Tasks;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Models;
using Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Queries;

namespace Bratalor.Central.Cloud.Domain.CachedCustomerWithMetadata.Infrastructure
{
    public interface ICachedCustomerWithMetadataReader
    {
        Task<CachedCustomerWithMetadataModel> HandleAsync(CachedCustomerWithMetadataGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<CachedCustomerWithMetadataModel>> HandleAsync(CachedCustomerWithMetadataGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
