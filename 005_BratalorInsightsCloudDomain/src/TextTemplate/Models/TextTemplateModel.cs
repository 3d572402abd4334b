/*
 * Stored text template with its body, the placeholder names expected in it and an archive flag,
 * plus the Id, ETag and aggregate info that IAggregateModel requires. The query handler compares
 * Placeholders against placeholders found in translated bodies.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.TextTemplate.Models
{
    public class TextTemplateModel : IAggregateModel
    {
        #region Properties

        public string Id { get; set; }

        public string ETag { get; set; }

        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public string Body { get; set; }

        public IEnumerable<string> Placeholders { get; set; }

        [Required]
        public bool Archived { get; set; }

        #endregion
    }
}
