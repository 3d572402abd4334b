/*
 * Empty request marker; the user id comes from the command identifier.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.LitmosUser.Commands.Requests
{
    public class ListmosUserAddOrUpdateRequest : ILitmosUserRequest, IAggregateRequest
    {
    }
}
