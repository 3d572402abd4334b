/*
 * Carries only the required agreement document id; unlike AccountAgreeToAgreementRequest, it has
 * no IP address field.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountAgreeToAgreementForControllerRequest : IAccountRequest
    {
        [Required]
        public string PandaDocDocumentId { get; set; }
    }
}
