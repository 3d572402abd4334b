/*
 * Gives a condensed view of a client: account id, id, name, email, phone, image and favorite flag.
 * Unlike ClientModel, email sits at the top level and is required. Phone and image may be null.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Lucid.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.Client.Models
{
    public class ClientSummaryModel
    {
        [Required]
        public string AccountId { get; set; }

        [Required]
        public string Id { get; set; }
        
        public ImageReferenceModel Image { get; set; }

        [Required]
        public PersonNameModel Name { get; set; }

        [Required]
        public string Email { get; set; }

        public string Phone { get; set; }

        [Required]
        public bool IsFavorite { get; set; }
    }
}
