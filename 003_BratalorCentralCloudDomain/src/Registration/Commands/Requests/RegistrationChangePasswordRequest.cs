/*
 * Carries a new password for a registration, and Password is marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangePasswordRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string Password { get; set; }
    }
}
