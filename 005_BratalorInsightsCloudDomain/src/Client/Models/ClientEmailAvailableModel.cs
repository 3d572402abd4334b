/*
 * Pairs an email with an availability flag, and the email must be non-blank.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.Client.Models
{
    public class ClientEmailAvailableModel
    {
        [Required(AllowEmptyStrings = false)]
        public string Email { get; set; }

        [Required]
        public bool Available { get; set; }
    }
}
