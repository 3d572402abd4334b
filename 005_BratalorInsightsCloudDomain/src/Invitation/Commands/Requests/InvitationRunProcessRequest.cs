/*
 * Empty request type with no data, implementing IInvitationRequest.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationRunProcessRequest : IInvitationRequest
    {
    }
}
