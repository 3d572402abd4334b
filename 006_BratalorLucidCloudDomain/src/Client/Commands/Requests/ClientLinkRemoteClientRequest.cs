/*
 * Carries the user id the aggregate links to the client. Linking a second time throws.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientLinkRemoteClientRequest : IClientRequest
    {
        [Required]
        public string UserId { get; set; }
    }
}
