/*
 * Read shape of an English text returned by the repository and readers, carrying the ETag and
 * aggregate metadata alongside the aggregate's own values.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.EnglishText.Models
{
    public class EnglishTextModel : IAggregateModel
    {
        public EnglishTextModel()
        {
        }

        public string? Id { get; set; }

        public string? ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; } = null!;

        [Required]
        public string Text { get; set; } = null!;

        [Required]
        public DateTime TextLastModifiedDate { get; set; }

        [Required]
        public EnglishTextTypeEnum Type { get; set; }
    }
}
