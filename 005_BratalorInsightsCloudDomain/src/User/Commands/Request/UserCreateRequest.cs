/*
 * Carries the email and password needed to create a user; both are required, and the email must be
 * a well-formed address.
 */
namespace Bratalor.Insights.Cloud.Domain.User.Commands.Request
{
    using System.ComponentModel.DataAnnotations;
    using ZettaVision.CloudCore.Domain.Requests;
    using ZettaVision.CloudCore.Domain.User.Commands.Requests;

    public class UserCreateRequest : IUserRequest, IAggregateRequest
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }

        [Required]
        public string Password { get; set; }
    }
}
