/*
 * Carries a required verification code, and validation rejects it if it is null, empty or
 * whitespace.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationVerifyTextRequest : IRegistrationRequest, IAggregateRequest
    {
        #region Properties

        [Required]
        public string TextVerificationCode { get; set; }

        #endregion
    }
}
