/*
 * Carries no data; it only selects the remove command for a client group.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Lucid.Cloud.Domain.ClientGroup.Commands.Requests
{
    public class ClientGroupRemoveRequest : IClientGroupRequest, IAggregateRequest
    {
    }
}
