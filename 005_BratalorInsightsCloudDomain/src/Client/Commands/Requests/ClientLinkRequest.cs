/*
 * Carries a ClientRemoteClientForRequestModel, a different model type from the one in
 * ClientChangeRemoteClientRequest.
 */
using Bratalor.Insights.Cloud.Domain.Client.Models;

namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientLinkRequest: IClientRequest
    {
        public ClientRemoteClientForRequestModel RemoteClient { get; set; }
    }

}
