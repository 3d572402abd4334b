/*
 * Carries the new password for a password change; the password must be present.
 */
namespace Bratalor.Insights.Cloud.Domain.User.Commands.Request
{
    using System.ComponentModel.DataAnnotations;

    public class UserChangePasswordRequest
    {
        [Required]
        public string Password { get; set; }
    }
}
