/*
 * Input to the InvitationAggregate constructor. That constructor normalizes the empty optional ids
 * here to null and requires each one exactly when AfterProcessLocation names its use.
 * RemoteShowProfessionalProducts defaults to false here.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Invitation.Models;

namespace Bratalor.Insights.Cloud.Domain.Invitation.Commands.Requests
{
    public class InvitationCreateForAggregateRequest : IInvitationRequest
    {
        public InvitationCreateForAggregateRequest()
        {
            RemoteShowProfessionalProducts = false;
        }

        [Required]
        public InvitationClientModel Client { get; set; }

        [Required]
        public bool RemoteShowProfessionalProducts { get; set; }

        public InvitationProgramRunModel ProgramRun { get; set; }

        public InvitationArticleModel Article { get; set; }

        public string ReportProgramRunId { get; set; }

        [Required]
        public InvitationAfterProcessLocationEnum AfterProcessLocation { get; set; }

        [Required]
        public bool CreatedByClient { get; set; }

        /// <summary>
        /// Becomes the email in the aggregate's LastSent record, paired with the UTC construction
        /// time.
        /// </summary>
        [Required]
        public string LastSentEmail { get; set; }

        public string PaymentRequestAppointmentId { get; set; }
    }
}
