/*
 * Carries an already encrypted password for a registration, and the value is marked required.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationChangeEncryptedPasswordRequest : IRegistrationRequest, IAggregateRequest
    {
        [Required]
        public string EncryptedPassword { get; set; }
    }
}
