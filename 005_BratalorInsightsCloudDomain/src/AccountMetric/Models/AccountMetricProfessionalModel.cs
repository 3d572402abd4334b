/*
 * Professional statistics for an account: client and scan totals, local, remote and child
 * breakdowns, the last scan date, and monthly and 30-day activity.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Models
{
    public class AccountMetricProfessionalModel
    {
        [Required]
        public int TotalClients { get; set; }

        [Required]
        public int TotalChildClients { get; set; }

        [Required]
        public int TotalScans { get; set; }

        /// <summary>
        /// TotalLocalScans and TotalRemoteScans split runs by the Remote flag, each limited to runs
        /// with a start date.
        /// </summary>
        [Required]
        public int TotalLocalScans { get; set; }

        [Required]
        public int TotalRemoteScans { get; set; }

        [Required]
        public int TotalChildScans { get; set; }

        /// <summary>
        /// Taken from the first run the reader returns, with no client-type filter.
        /// </summary>
        public DateTime? LastScanDate{ get; set; }

        [Required]
        public int AverageMonthlyScans { get; set; }

        [Required]
        public int NumberOfScansInTheLast30Days { get; set; }
    }
}
