/*
 * Carries the email address used to look up a user, and marks it as required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.User.Queries
{
    public class UserGetByEmailQuery
    {
        [Required]
        public string Email { get; set; }
    }
}
