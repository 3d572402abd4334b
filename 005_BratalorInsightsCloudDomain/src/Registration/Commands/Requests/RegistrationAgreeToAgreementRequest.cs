/*
 * Like the controller request but also requires the IP address; both strings fail validation when
 * null, empty or whitespace.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationAgreeToAgreementRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties
        [Required]
        public string PandaDocDocumentId { get; set; }

        [Required]
        public string IPAddress { get; set; }

        #endregion
    }

}
