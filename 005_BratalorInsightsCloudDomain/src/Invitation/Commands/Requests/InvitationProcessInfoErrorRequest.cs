/*
 * Carries the required error that the aggregate passes to ProcessInfo, leaving the invitation
 * Pending.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoErrorRequest : IInvitationRequest
    {
        [Required]
        public ErrorModel Error { get; set; }
    }
}
