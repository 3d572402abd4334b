/*
 * Sets the client on ProcessInfo; ClientId is required and ParentClientId is optional.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoSetClientRequest : IInvitationRequest
    {
        [Required]
        public string ClientId { get; set; }

        public string ParentClientId { get; set; }
    }
}
