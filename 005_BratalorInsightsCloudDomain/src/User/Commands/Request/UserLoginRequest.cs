/*
 * Login credentials: UserName must be present and in email-address form, and Password must be
 * present.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.User.Commands.Request
{
    public class UserLoginRequest
    {
        [Required]
        [EmailAddress]
        public string UserName { get; set; }

        [Required]
        public string Password { get; set; }
    }
}
