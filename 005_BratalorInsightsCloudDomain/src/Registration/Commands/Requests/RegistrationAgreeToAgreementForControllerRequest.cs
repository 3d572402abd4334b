/*
 * Carries only the document id of an agreement, and validation rejects it if it is null, empty or
 * whitespace.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationAgreeToAgreementForControllerRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string PandaDocDocumentId { get; set; }

        #endregion
    }
}
