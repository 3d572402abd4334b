/*
 * Carries an agreement document id and an IP address, both marked Required for DataAnnotations
 * validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Account.Commands.Requests
{
    public class AccountAgreeToAgreementRequest : IAccountRequest
    {
        [Required]
        public string PandaDocDocumentId { get; set; }

        [Required]
        public string IPAddress { get; set; }
    }
}
