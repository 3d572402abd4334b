/*
 * Command contract for scans. One overload creates a scan, and three change its shopping list
 * product ids, checked product ids or checked system ids; each returns the resulting ScanModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Scan.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Scan.Models;
namespace Bratalor.Lucid.Cloud.Domain.Scan.Commands
{

    public interface IScanCommandHandler
    {
        /// <summary>
        /// The overloads differ only in the request type argument of ScanCommand.
        /// </summary>
        Task<ScanModel> HandleAsync(ScanCommand<ScanCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ScanModel> HandleAsync(ScanCommand<ScanChangeShoppingListProductIdsRequest> command, CancellationToken cancellationToken = default);
        Task<ScanModel> HandleAsync(ScanCommand<ScanChangeCheckedProductIdsRequest> command, CancellationToken cancellationToken = default);
        Task<ScanModel> HandleAsync(ScanCommand<ScanChangeCheckedSystemIdsRequest> command, CancellationToken cancellationToken = default);
    }
}
