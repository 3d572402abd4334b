using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Models;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries
{
    /// <summary>
    /// InventoryProduct query handler
    /// </summary>
    public interface IInventoryProductQueryHandler
    {
        /// <summary>
        /// Queries InventoryProduct by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InventoryProductModel> HandleAsync(InventoryProductGetByIdQuery query, CancellationToken cancellationToken = default);
        
        /// <summary>
        /// Gets one inventory product by identifier together with its details, as an
        /// InventoryProductWithDetailsModel rather than the plain model.
        /// </summary>
        Task<InventoryProductWithDetailsModel> HandleAsync(InventoryProductGetByIdWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<InventoryProductWithDetailsModel>> HandleAsync(InventoryProductGetAllWithDetailsQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<InventoryProductModel>> HandleAsync(InventoryProductGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
