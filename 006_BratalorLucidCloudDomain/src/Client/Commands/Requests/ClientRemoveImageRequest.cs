/*
 * Has no fields; the aggregate handles it by setting Image to null.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientRemoveImageRequest : IClientRequest
    {
    }
}
