/*
 * Pairs a client identifier with a typed client request to form an aggregate command.
 */
using ZettaVision.CloudCore.Domain;
using Bratalor.Insights.Cloud.Domain.Client.Commands.Requests;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands
{
    public class ClientCommand<T> : AggregateCommand<ClientIdentifier, T>
        where T : IClientRequest
    {
        /// <summary>
        /// userId is optional and passes to the base unchanged, so it is null when omitted.
        /// </summary>
        public ClientCommand(ClientIdentifier identifier, T request, string userId = null)
            :  base(identifier, request, userId)
        {
        }
    }
}
