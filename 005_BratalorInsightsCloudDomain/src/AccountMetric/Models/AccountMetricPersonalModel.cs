/*
 * Personal statistics for an account, counted only from runs whose client is not professional, up
 * to the metric's timestamp.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Models
{
    public class AccountMetricPersonalModel
    {
        [Required]
        public int TotalScans { get; set; }

        [Required]
        public int TotalChildren { get; set; }

        /// <summary>
        /// Not bounded by the metric's timestamp.
        /// </summary>
        public DateTime? LastScanDate { get; set; }

        [Required]
        public int AverageMonthlyScans { get; set; }

        [Required]
        public int NumberOfScansInTheLast30Days { get; set; }
    }
}
