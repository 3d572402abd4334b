/*
 * Has no fields. A client with no remote entity is left unchanged when it is applied.
 */
namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientRemoveRemoteClientScanAuthorizationRequest : IClientRequest
    {

    }
}
