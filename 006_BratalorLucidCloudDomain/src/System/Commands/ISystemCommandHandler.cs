/*
 * Command contract for systems, shaped like the service commands. It covers create, change, change
 * of published state, and removing or uploading an image, and each returns the resulting
 * SystemModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.System.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.System.Models;
namespace Bratalor.Lucid.Cloud.Domain.System.Commands
{

    public interface ISystemCommandHandler
    {
        /// <summary>
        /// The request type carried in SystemCommand selects each overload.
        /// </summary>
        Task<SystemModel> HandleAsync(SystemCommand<SystemCreateRequest> command, CancellationToken cancellationToken = default);
        Task<SystemModel> HandleAsync(SystemCommand<SystemChangeRequest> command, CancellationToken cancellationToken = default);
        Task<SystemModel> HandleAsync(SystemCommand<SystemChangePublishedRequest> command, CancellationToken cancellationToken = default);
        Task<SystemModel> HandleAsync(SystemCommand<SystemRemoveImageRequest> command, CancellationToken cancellationToken = default);
        Task<SystemModel> HandleAsync(SystemCommand<SystemUploadImageRequest> command, CancellationToken cancellationToken = default);
    }
}
