/*
 * Carries the remote client link; a null RemoteClient clears the aggregate's link.
 */
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeRemoteClientRequest : IClientRequest
    {
        public ClientRemoteClientModel RemoteClient { get; set; }
    }
}
