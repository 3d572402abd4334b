/*
 * Declares write operations on a client, with one HandleAsync overload per request type wrapped in
 * ClientCommand. Most overloads return the updated ClientModel. These cover creation, changes,
 * changing the master email, uploading and removing an image, and linking.
 */
using System.Threading;
using System.Threading.Tasks;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands
{
    public interface IClientCommandHandler
    {
        Task<ClientModel> HandleAsync(ClientCommand<ClientCreateRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// Creating a referral returns no model, only a Task.
        /// </summary>
        Task HandleAsync(ClientCommand<ClientCreateReferralRequest> command, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientCommand<ClientChangeRequest> command, CancellationToken cancellationToken = default);
        /// <summary>
        /// This request yields a ClientWithRemoteDetailsModel instead of the plain client model.
        /// </summary>
        Task<ClientWithRemoteDetailsModel> HandleAsync(ClientCommand<ClientShowRemoteAccountProfessionalProductsRequest> command, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientCommand<ClientChangeMasterEmailRequest> command, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientCommand<ClientUploadImageRequest> command, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientCommand<ClientRemoveImageRequest> command, CancellationToken cancellationToken = default);
        Task<ClientModel> HandleAsync(ClientCommand<ClientLinkRequest> command, CancellationToken cancellationToken = default);
    }
}
