/*
 * Carries the required remote child client id, forwarded by the aggregate to ProcessInfo.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoSetRemoteChildClientIdRequest : IInvitationRequest
    {
        [Required]
        public string RemoteChildClientId { get; set; }
    }
}
