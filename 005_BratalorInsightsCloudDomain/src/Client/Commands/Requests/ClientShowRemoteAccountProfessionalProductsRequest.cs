/*
 * Marker request with no data, typed only by implementing IClientRequest.
 */
namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientShowRemoteAccountProfessionalProductsRequest: IClientRequest
    {
    }
}
