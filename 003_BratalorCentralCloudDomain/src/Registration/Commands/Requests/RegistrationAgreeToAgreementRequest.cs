/*
 * Records agreement to an agreement and carries the caller's IP address and the agreement version.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Requests;

namespace Bratalor.Central.Cloud.Domain.Registration.Commands.Requests
{
    public class RegistrationAgreeToAgreementRequest : IRegistrationRequest, IAggregateRequest
    {
        public RegistrationAgreeToAgreementRequest() : base()
        {
            // Version starts at 1 unless the caller supplies another value.
            Version = 1;
        }

        [Required]
        public string IPAddress { get; set; }
        
        [Required]
        public int Version { get; set; }
    }
}
