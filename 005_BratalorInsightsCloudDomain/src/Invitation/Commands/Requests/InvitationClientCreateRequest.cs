/*
 * Carries a client Id and a prospect description; InvitationCreateRequest uses this type for its
 * Client.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationClientCreateRequest : IInvitationRequest
    {
        public string Id { get; set; }

        public InvitationClientProspectModel Prospect { get; set; }
    }
}
