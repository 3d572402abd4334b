using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Models;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Infrastructure
{
    /// <summary>
    /// InventoryProduct read interface.
    /// </summary>
    public interface IInventoryProductReader
    {
        /// <summary>
        /// Queries InventoryProduct by the specified query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InventoryProductModel> HandleAsync(InventoryProductGetByIdQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// Gets the paged filtered query.
        /// </summary>
        /// <param name="query">The query.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<PagedResult<InventoryProductModel>> HandleAsync(InventoryProductGetAllQuery query, CancellationToken cancellationToken = default);
    }
}
