/*
 * Creates the invitation's ProcessInfo. RemoteAccountId is required, RemoteChildClientId is
 * optional, and Enqueue starts true until a caller clears it.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessRequest : IInvitationRequest
    {
        public InvitationProcessRequest()
        {
            Enqueue = true;
        }

        [Required]
        public string RemoteAccountId { get; set; }

        public string RemoteChildClientId { get; set; }

        public bool Enqueue { get; set; }
    }
}
