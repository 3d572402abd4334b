/*
 * Carries the outcome of strong customer authentication: a required gateway payment id and success
 * flag, plus an optional subscription id.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessStrongCustomerAuthenticationRequest : IRegistrationRequest, IAggregateRequest
    {
        public string SubscriptionId { get; set; }

        [Required]
        public string GatewayPaymentId { get; set; }

        [Required]
        public bool Success { get; set; }
    }
}
