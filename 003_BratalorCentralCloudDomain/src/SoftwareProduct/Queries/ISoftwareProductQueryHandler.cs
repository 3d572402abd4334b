/*
 * Declares software product reads as HandleAsync overloads chosen by query type. Each read comes
 * in a direct form and a FromCache form that return the same model type. The reads cover one
 * product by id, all products and all libraries, and the last two come back as unpaged sequences.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.SoftwareProduct.Models;

#nullable enable

namespace Bratalor.Central.Cloud.Domain.SoftwareProduct.Queries
{
    public interface ISoftwareProductQueryHandler
    {
        Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdQuery query, CancellationToken cancellationToken = default);
        Task<SoftwareProductModel> HandleAsync(SoftwareProductGetByIdFromCacheQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<SoftwareProductModel>> HandleAsync(SoftwareProductGetAllFromCacheQuery query, CancellationToken cancellationToken = default);
        /// <summary>
        /// Libraries have their own model type, separate from SoftwareProductModel, in both the
        /// direct and the cached form.
        /// </summary>
        Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesQuery query, CancellationToken cancellationToken = default);
        Task<IEnumerable<SoftwareProductLibraryModel>> HandleAsync(SoftwareProductGetAllLibrariesFromCacheQuery query, CancellationToken cancellationToken = default);
    }
}
