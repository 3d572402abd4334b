/*
 * Invitation creation request holding only the client prospect, marked Required by a
 * DataAnnotations attribute.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationCreateByClientRequest : IInvitationRequest
    {
        [Required]
        public InvitationClientProspectModel ClientProspect { get; set; }
    }
}
