/*
 * Ties client requests to the generic aggregate command, keyed by a client identifier.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands
{
    /// <typeparam name="T"></typeparam>
    public class ClientCommand<T> : AggregateCommand<ClientIdentifier, T>
        where T : IClientRequest
    {
        /// <summary>
        /// Passes the identifier, request and optional user id unchanged to the base command.
        /// </summary>
        public ClientCommand(ClientIdentifier identifier, T request, string userId = null) : base(identifier, request, userId)
        {
        }
    }
}
