/*
 * Reprocess request for an existing ProcessInfo, with Enqueue set to true by the constructor.
 */
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationReprocessRequest : IInvitationRequest
    {
        public InvitationReprocessRequest()
        {
            Enqueue = true;
        }

        public bool Enqueue { get; set; }
    }
}
