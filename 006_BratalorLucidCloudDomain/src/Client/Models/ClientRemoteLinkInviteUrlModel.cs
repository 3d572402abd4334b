/*
 * Wraps a single required URL string for a remote link invite.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientRemoteLinkInviteUrlModel
    {
        [Required]
        public string Url { get; set; }
    }
}
