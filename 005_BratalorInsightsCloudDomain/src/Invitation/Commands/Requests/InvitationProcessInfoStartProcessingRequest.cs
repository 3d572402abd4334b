/*
 * Empty request, forwarded to an existing ProcessInfo to start processing.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoStartProcessingRequest : IInvitationRequest
    {
    }
}
