/*
 * Carries the new email, which the aggregate applies while keeping the existing phone.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeEmailRequest : IClientRequest
    {
        [Required]
        public string Email { get; set; }
    }
}
