/*
 * Holds the date, IP address and version of an agreement made during registration, each marked
 * required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationAgreementModel
    {
        [Required]
        public System.DateTime Date { get; set; }

        [Required]
        public string IPAddress { get; set; }

        [Required]
        public int Version { get; set; }
    }
}
