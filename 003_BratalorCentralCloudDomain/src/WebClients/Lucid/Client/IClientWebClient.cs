/*
 * Declares the Lucid client calls Central uses, with the argument type picking the overload. The
 * call can list clients as a page, update a client's e-mail by user id, or create a client or a
 * child client.
 */
using Bratalor.Lucid.Cloud.Domain.Client.Commands;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Client.Models;
using Bratalor.Lucid.Cloud.Domain.Client.Queries;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Lucid.WebClient.Domain.Client
{
    /// <summary>
    /// The Lucid client calls that Central makes.
    /// </summary>
    public interface IClientWebClient
    {
        Task<PagedResult<ClientModel>> HandleAsync(ClientGetAllQuery query, CancellationToken cancellationToken = default);

        /// <summary>
        /// The e-mail update returns its own response model, not the changed ClientModel that the
        /// create calls return.
        /// </summary>
        Task<ClientUpdateEmailWithUserIdResponseModel> HandleAsync(ClientCommand<ClientUpdateEmailWithUserIdRequest> command, CancellationToken cancellationToken = default);

        Task<ClientModel> HandleAsync(ClientCommand<ClientCreateRequest> command, CancellationToken cancellationToken = default);

        Task<ClientModel> HandleAsync(ClientCommand<ClientCreateChildRequest> command, CancellationToken cancellationToken = default);
    }
}
