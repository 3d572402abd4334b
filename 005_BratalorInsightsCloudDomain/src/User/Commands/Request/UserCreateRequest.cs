namespace Bratalor.Insights.Cloud.Domain.User.Commands.Request
{
    using System.ComponentModel.DataAnnotations;
    using SyroRix.CloudCore.Domain.Requests;
    using SyroRix.CloudCore.Domain.User.Commands.Requests;

    /// <summary>
    /// Data annotations require an e-mail in address form and a password before the request is
    /// accepted.
    /// </summary>
    public class UserCreateRequest : IUserRequest, IAggregateRequest
    {
        [Required]
        [EmailAddress]
        public string Email { get; set; }

        [Required]
        public string Password { get; set; }
    }
}
