/*
 * Read model that both command handlers return. It adds ETag and AggregateInfo to the aggregate's
 * language, id, text, flag and modified date.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTranslation.Models
{
    public class TextTranslationModel : IAggregateModel
    {
        /// <summary>
        /// These defaults match the aggregate's private constructor: DateTime.MinValue and false.
        /// </summary>
        public TextTranslationModel()
        {
            TextLastModifiedDate = DateTime.MinValue;
            IsMachineTranslation = false;
        }

        public string Language { get; set; }

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        public string Text { get; set; }

        [Required]
        public bool IsMachineTranslation { get; set; }

        public DateTime TextLastModifiedDate { get; set; }
    }
}
