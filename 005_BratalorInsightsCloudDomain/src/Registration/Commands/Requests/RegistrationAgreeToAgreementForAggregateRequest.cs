/*
 * Passes the agreement model to the aggregate, which wraps it in a value object; validation
 * rejects a null Agreement.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Insights.Cloud.Domain.Account.Models;

namespace Bratalor.Insights.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationAgreeToAgreementForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {

        [Required]
        public AccountTermsAndConditionsAgreementModel Agreement { get; set; }
    }
}
