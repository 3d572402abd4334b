/*
 * Input for the pro metrics slot, with five sub-product metrics each marked Required; the value
 * object built from it enforces the same by throwing ArgumentNullException when any one of them is
 * null.
 */
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Models
{
    public class CustomerMetricProMetricsModel
    {
        [Required]
        public CustomerMetricSoftwareProductMetricsModel Balance { get; set; }

        [Required]
        public CustomerMetricSoftwareProductMetricsModel Compass5 { get; set; }

        [Required]
        public CustomerMetricSoftwareProductMetricsModel Select { get; set; }

        [Required]
        public CustomerMetricSoftwareProductMetricsModel Elite { get; set; }

        [Required]
        public CustomerMetricSoftwareProductMetricsModel Evox { get; set; }
    }
}
