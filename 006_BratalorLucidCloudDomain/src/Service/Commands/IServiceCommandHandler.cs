/*
 * Command contract for services. It covers create, change, change of published state, and removing
 * or uploading an image; each is a ServiceCommand over its own request type and returns the
 * resulting ServiceModel.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Lucid.Cloud.Domain.Service.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Service.Models;
namespace Bratalor.Lucid.Cloud.Domain.Service.Commands
{

    public interface IServiceCommandHandler
    {
        /// <summary>
        /// The request type inside ServiceCommand fixes the overload at compile time.
        /// </summary>
        Task<ServiceModel> HandleAsync(ServiceCommand<ServiceCreateRequest> command, CancellationToken cancellationToken = default);
        Task<ServiceModel> HandleAsync(ServiceCommand<ServiceChangeRequest> command, CancellationToken cancellationToken = default);
        Task<ServiceModel> HandleAsync(ServiceCommand<ServiceChangePublishedRequest> command, CancellationToken cancellationToken = default);
        Task<ServiceModel> HandleAsync(ServiceCommand<ServiceRemoveImageRequest> command, CancellationToken cancellationToken = default);
        Task<ServiceModel> HandleAsync(ServiceCommand<ServiceUploadImageRequest> command, CancellationToken cancellationToken = default);
    }
}
