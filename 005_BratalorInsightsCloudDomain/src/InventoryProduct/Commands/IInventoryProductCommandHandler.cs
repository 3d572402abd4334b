using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.InventoryProduct.Models;

namespace Bratalor.Insights.Cloud.Domain.InventoryProduct.Commands
{
    /// <summary>
    /// InventoryProduct command handler.
    /// </summary>
    public interface IInventoryProductCommandHandler
    {
        /// <summary>
        /// InventoryProduct create command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task<InventoryProductModel> HandleAsync(InventoryProductCommand<InventoryProductCreateRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// InventoryProduct remove command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(InventoryProductCommand<InventoryProductRemoveRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Creates the specified command.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(InventoryProductCommand<InventoryProductCreateWithQueryRequest> command, CancellationToken cancellationToken = default);

        /// <summary>
        /// Remove all the specified search inventory item.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="cancellationToken">Token to request cancellation of the operation.</param>
        Task HandleAsync(InventoryProductCommand<InventoryProductRemoveAllRequest> command, CancellationToken cancellationToken = default);
    }
}
