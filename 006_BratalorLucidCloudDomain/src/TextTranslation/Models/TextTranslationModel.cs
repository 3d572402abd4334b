/*
 * Read model returned by the repository and reader. It mirrors the aggregate's fields and adds
 * ETag and aggregate info. The constructor defaults match the aggregate's, but the public setters
 * mean none of the aggregate's rules hold on this type.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Lucid.Cloud.Domain.TextTranslation.Models
{
    public class TextTranslationModel : IAggregateModel
    {
        public TextTranslationModel()
        {
            TextLastModifiedDate = DateTime.MinValue;
            IsMachineTranslation = false;
            Translate = true;
            NeedsReview = false;
        }

        public string Language { get; set; }
        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        public string Text { get; set; }

        [Required]
        public bool IsMachineTranslation { get; set; }

        [Required]
        public bool NeedsReview { get; set; }

        public DateTime TextLastModifiedDate { get; set; }

        public bool Translate { get; set; }
    }
}
