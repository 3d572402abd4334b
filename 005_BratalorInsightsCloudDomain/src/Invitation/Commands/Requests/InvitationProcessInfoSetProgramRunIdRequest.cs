/*
 * Carries the required program run id that the aggregate forwards to ProcessInfo while Pending.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationProcessInfoSetProgramRunIdRequest : IInvitationRequest
    {
        [Required]
        public string ProgramRunId { get; set; }
    }
}
