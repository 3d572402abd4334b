/*
 * Carries a new client image as a required URL string.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Lucid.Cloud.Domain.Client.Commands.Requests
{
    public class ClientChangeImageRequest : IClientRequest
    {
        [Required]
        public string ImageUrl { get; set; }
    }
}
