/*
 * Has no fields; only its type signals a share authorization.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientAuthorizeRemoteClientShareRequest : IClientRequest
    {

    }
}
