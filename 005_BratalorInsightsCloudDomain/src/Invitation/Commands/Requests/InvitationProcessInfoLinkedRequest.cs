/*
 * Empty request, handed by the aggregate to an existing ProcessInfo.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoLinkedRequest : IInvitationRequest
    {
    }
}
