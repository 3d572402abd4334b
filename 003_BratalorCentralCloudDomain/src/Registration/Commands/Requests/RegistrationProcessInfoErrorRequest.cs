/*
 * Records a processing error on a registration, with a required error and optional strong customer
 * authentication details.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Registration.Models;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationProcessInfoErrorRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public ErrorModel Error { get; set; }
        public RegistrationProcessInfoStrongCustomerAuthenticationModel StrongCustomerAuthentication { get; set; }
    }
}
