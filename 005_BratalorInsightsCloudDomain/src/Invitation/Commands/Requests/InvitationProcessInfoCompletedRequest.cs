/*
 * Empty request; after handing it to ProcessInfo, the aggregate sets Completed.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoCompletedRequest : IInvitationRequest
    {
    }
}
