/*
 * Empty request type carrying no data and implementing IInvitationRequest.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationResendRequest : IInvitationRequest
    {
    }
}
