/*
 * Carries the result of an email availability check: the email, whether it is free, and any
 * matching customer and user ids.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.Registration.Models
{
    public class RegistrationEmailAvailableModel
    {
        [Required]
        public string Email { get; set; }

        [Required]
        public bool Available { get; set; }

        public string? CustomerId { get; set; }

        public string? UserId { get; set; }
    }
}
