/*
 * Sets the favorite flag. Marking a client favorite also unarchives it in the aggregate.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeIsFavoriteRequest : IClientRequest
    {
        [Required]
        public bool IsFavorite { get; set; }
    }
}
