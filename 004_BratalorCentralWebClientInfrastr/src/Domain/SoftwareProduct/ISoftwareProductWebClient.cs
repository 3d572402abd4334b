/*
 * Reads software products and their libraries: a single product by id, all products, or all
 * libraries. Each of these has a direct query and a FromCache query with the same result type.
 * Lists come back as an IEnumerable, not paged.
 */
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries;
using System.Threading;
using System.Threading.Tasks;

namespace Bratalor.Central.WebClient.Domain.SoftwareProduct
{
    /// <summary>
    /// What SoftwareProductWebClient answers over HTTP.
    /// </summary>
    public interface ISoftwareProductWebClient
    {
        Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns the same SoftwareProductModel as the direct by-id query; only the query type
        /// differs.
        /// </summary>
        Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdFromCacheQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllFromCacheQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesQuery query, CancellationToken cancellationToken = default);

        Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesFromCacheQuery query, CancellationToken cancellationToken = default);
    }
}
