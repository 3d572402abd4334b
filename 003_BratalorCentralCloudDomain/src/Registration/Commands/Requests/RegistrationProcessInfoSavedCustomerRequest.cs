/*
 * Records the customer id saved during registration processing, and the id is marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoSavedCustomerRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string CustomerId { get; set; }
    }
}
