/*
 * Write side for clients, with one HandleAsync overload per ClientCommand request type. Most
 * overloads return the updated ClientModel. Image upload returns an ImageReferenceModel, and the
 * email update returns its own response model. The bulk favorite and favorite order requests
 * return a bare Task. Remote clients have their own create request, plus separate scan and share
 * authorization and invite-sent requests.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Commands;

using ZettaVision.CloudCore.Domain.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Models;

public interface IClientCommandHandler
{
    Task<ClientModel> HandleAsync(
        ClientCommand<ClientCreateRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Creates a client through the remote request, distinct from the plain create above; both
    /// return ClientModel.
    /// </summary>
    Task<ClientModel> HandleAsync(
        ClientCommand<ClientCreateRemoteRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientChangeRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Upload yields only an image reference, not a client; applying the image to a client is a
    /// separate change request.
    /// </summary>
    Task<ImageReferenceModel> HandleAsync(
        ClientCommand<ClientUploadImageRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientChangeImageRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientRemoveImageRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// Child clients are created and changed through their own request types.
    /// </summary>
    Task<ClientModel> HandleAsync(
        ClientCommand<ClientChangeChildRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientCreateChildRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientChangeArchivedRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientChangeIsFavoriteRequest> command,
        CancellationToken cancellationToken = default);
    
    /// <summary>
    /// Bulk favorite changes and favorite reordering return no model, so callers must query again
    /// to see the result.
    /// </summary>
    Task HandleAsync(
        ClientCommand<ClientChangeIsFavoriteBulkRequest> command,
        CancellationToken cancellationToken = default);

    Task HandleAsync(
      ClientCommand<ClientChangeFavoriteOrderRequest> command,
      CancellationToken cancellationToken = default);

    /// <summary>
    /// Scan and share authorizations for a remote client are separate requests, each returning the
    /// updated client.
    /// </summary>
    Task<ClientModel> HandleAsync(
        ClientCommand<ClientAuthorizeRemoteClientScanRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientAuthorizeRemoteClientShareRequest> command,
        CancellationToken cancellationToken = default);

    Task<ClientModel> HandleAsync(
        ClientCommand<ClientMarkInviteSentRemoteClientRequest> command,
        CancellationToken cancellationToken = default);

    /// <summary>
    /// This is the only overload returning ClientUpdateEmailWithUserIdResponseModel instead of a
    /// client.
    /// </summary>
    Task<ClientUpdateEmailWithUserIdResponseModel> HandleAsync(
        ClientCommand<ClientUpdateEmailWithUserIdRequest> command,
        CancellationToken cancellationToken = default);
}
