/*
 * Empty request; the aggregate revokes a Pending invitation when given it.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationRevokeRequest : IInvitationRequest
    {
    }
}
