/*
 * Sets the archived flag. Archiving also clears the favorite flag in the aggregate.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeArchivedRequest : IClientRequest
    {
        [Required]
        public bool Archived { get; set; }
    }
}
