/*
 * Raw scan dates and count. This model does not check that they agree; the value object
 * constructor does.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Models
{
    public class CustomerMetricSoftwareProductMetricsModel
    {
        public DateTime? FirstScanDate { get; set; }
        public DateTime? LastScanDate { get; set; }

        [Required]
        public int ScanCount { get; set; }
    }
}
