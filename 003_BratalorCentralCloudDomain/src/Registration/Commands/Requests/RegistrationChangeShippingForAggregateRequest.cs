/*
 * Carries a complete shipping model to set on a registration aggregate. Shipping is marked
 * required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeShippingForAggregateRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public RegistrationShippingModel Shipping { get; set; }
    }
}
