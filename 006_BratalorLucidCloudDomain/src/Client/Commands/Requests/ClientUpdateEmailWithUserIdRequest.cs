/*
 * Carries a user id and an email, both marked required.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientUpdateEmailWithUserIdRequest : IClientRequest
    {
        [Required]
        public string UserId { get; set; }

        [Required]
        public string Email { get; set; }
    }
}
