/*
 * Read model of one stored account metric: the timestamp of its figures, personal and professional
 * statistics, and a dirty flag that starts as false.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Models
{
    public class AccountMetricModel : IAggregateModel
    {
        public AccountMetricModel()
        {
            Dirty = false;
        }

        [Required]
        public string Id { get; set; }

        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        [Required]
        public DateTime AsOf { get; set; }

        /// <summary>
        /// Null for accounts without a professional license, since the handler skips computing
        /// these figures for them.
        /// </summary>
        public AccountMetricProfessionalModel Professional { get; set; }

        [Required]
        public AccountMetricPersonalModel Personal { get; set; }

        /// <summary>
        /// Set by the mark-dirty command; the handler skips that write when the flag is already
        /// true.
        /// </summary>
        [Required]
        public bool Dirty { get; set; }
    }
}
