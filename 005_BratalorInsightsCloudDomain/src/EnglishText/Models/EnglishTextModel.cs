/*
 * Model of one English text: the aggregate's Id, ETag and AggregateInfo, plus Text,
 * TextLastModifiedDate and Type, the last three marked Required.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.EnglishText.Models
{
    public class EnglishTextModel : IAggregateModel
    {
        public EnglishTextModel() { }

        public string Id { get; set; }
        public string ETag { get; set; }
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Text { get; set; }

        [Required]
        public DateTime TextLastModifiedDate { get; set; }

        [Required]
        public EnglishTextTypeEnum Type { get; set; }
    }
}
