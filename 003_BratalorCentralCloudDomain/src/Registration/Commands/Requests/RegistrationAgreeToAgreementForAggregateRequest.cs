/*
 * Carries the agreement model to record on a registration aggregate. Agreement is marked required
 * for validation.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationAgreeToAgreementForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public RegistrationAgreementModel Agreement { get; set; }
    }
}
