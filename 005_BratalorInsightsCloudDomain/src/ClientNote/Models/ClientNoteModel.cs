/*
 * Describes a stored client note as the repository returns it: identifiers, ETag, aggregate info
 * and the note's title, body and archived flag, with the same length limits as the requests.
 */
using System.ComponentModel.DataAnnotations;
using Bratalor.Insights.Cloud.Domain.Common.Models;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.ClientNote.Models
{
    public class ClientNoteModel: IAggregateModel
    {
        public string AccountId { get; set; }
        public string ClientId { get; set; }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        [MaxLength(100)]
        public string Title { get; set; }

        [MaxLength(2000)]
        public string Body { get; set; }

        public bool Archived { get; set; }
    }
}
