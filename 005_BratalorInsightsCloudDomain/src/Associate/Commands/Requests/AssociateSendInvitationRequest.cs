/*
 * Holds the invitation address; the handler normalizes and validates it before saving and sending.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Common.Validators;

namespace Bratalor.Insights.Cloud.Domain.Associate.Commands.Requests
{
    public class AssociateSendInvitationRequest : IAssociateRequest
    {
        [Required]
        public string Email {get; set;}
    }
}
