/*
 * Carries no data; applying it sets the client's Image to null.
 */
namespace Bratalor.Insights.Cloud.Domain.Client.Commands.Requests
{
    public class ClientRemoveImageRequest : IClientRequest
    {
    }
}
