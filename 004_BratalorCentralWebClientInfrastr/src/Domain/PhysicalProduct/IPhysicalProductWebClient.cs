/*
 * Declares the physical product operations. The reads fetch one product or a paged set in plain,
 * detailed or expanded-detail form, with cache query variants for the expanded single read and the
 * detailed list. A further read returns component models from a separately imported domain. The
 * commands add or change a product, upload or remove its main or additional images, and send a
 * cache refresh request. All are HandleAsync overloads resolved by argument type.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Commands.Requests;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Models;
using Bratalor.Central.Cloud.Domain.PhysicalProduct.Queries;
using Bratalor.Chargify.Domain.Component.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.WebClient.Domain.PhysicalProduct
{
    /// <summary>
    /// What PhysicalProductWebClient answers over HTTP.
    /// </summary>
    public interface IPhysicalProductWebClient
    {
        Task<PhysicalProductModel> HandleAsync(PhysicalProductGetByIdQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<PhysicalProductModel>> HandleAsync(PhysicalProductGetAllQuery query, CancellationToken cancellationToken = default);

        Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsQuery query, CancellationToken cancellationToken = default);

        Task<PagedResult<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The FromCache query is a distinct type, so callers choose the cached path by which query
        /// they build. It returns the same expanded model as the direct read above.
        /// </summary>
        Task<PhysicalProductWithExpandedDetailsModel> HandleAsync(PhysicalProductGetByIdWithExpandedDetailsFromCacheQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The cached list comes back as a plain sequence, not a PagedResult, so it carries no
        /// paging data.
        /// </summary>
        Task<IEnumerable<PhysicalProductWithDetailsModel>> HandleAsync(PhysicalProductGetAllWithDetailsFromCacheQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns component models from the imported component domain rather than physical product
        /// models. The query type name is used as it stands.
        /// </summary>
        Task<IEnumerable<ComponentModel>> HandleAsync(PhysicalProductGetAllCharifyComponentsQuery query, CancellationToken cancellationToken = default);

        Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductAddRequest> command, CancellationToken cancellationToken = default);

        Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductChangeRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Each image command, upload or remove, main or additional, returns the product model.
        /// </summary>
        Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadImageRequest> command, CancellationToken cancellationToken = default);

        Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductUploadAdditionalImageRequest> command, CancellationToken cancellationToken = default);

        Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveImageRequest> command, CancellationToken cancellationToken = default);

        Task<PhysicalProductModel> HandleAsync(PhysicalProductCommand<PhysicalProductRemoveAdditionalImageRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// The refresh returns a bare Task, so no model comes back from it.
        /// </summary>
        Task HandleAsync(PhysicalProductCommand<PhysicalProductRefreshCacheForGetAllWithDetailsRequest> command, CancellationToken cancellationToken = default);
    }
}
