/*
 * Carries the required client article id, forwarded by the aggregate to an existing ProcessInfo.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoSetClientArticleIdRequest : IInvitationRequest
    {
        [Required]
        public string ClientArticleId { get; set; }
    }
}
