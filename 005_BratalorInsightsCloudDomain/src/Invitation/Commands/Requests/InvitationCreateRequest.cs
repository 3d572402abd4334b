/*
 * Creation request whose Client is an InvitationClientCreateRequest rather than the
 * InvitationClientModel of the aggregate's own request. It has the same optional fields and
 * AfterProcessLocation, but no CreatedByClient or LastSentEmail.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationCreateRequest : IInvitationRequest
    {
        public InvitationCreateRequest()
        {
            // False unless the caller sets it, matching InvitationCreateForAggregateRequest.
            RemoteShowProfessionalProducts = false;
        }

        [Required]
        public InvitationClientCreateRequest Client { get; set; }

        [Required]
        public bool RemoteShowProfessionalProducts { get; set; }

        public InvitationProgramRunModel ProgramRun { get; set; }

        public InvitationArticleModel Article { get; set; }

        public string ReportProgramRunId { get; set; }

        public string PaymentRequestAppointmentId { get; set; }

        [Required]
        public InvitationAfterProcessLocationEnum AfterProcessLocation { get; set; }
    }
}
