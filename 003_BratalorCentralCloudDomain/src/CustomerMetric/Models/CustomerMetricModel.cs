/*
 * Customer metric shape returned by the command and query handlers: the id, the ETag, shared
 * aggregate info and the three metric slots mirroring the aggregate, each of which may be null.
 */
using System.ComponentModel.DataAnnotations;
using ZettaVision.CloudCore.Domain.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Models
{
    public class CustomerMetricModel : IAggregateModel
    {
        [Required]
        public string Id { get; set; }
       
        public string ETag { get; set; }

        [Required]
        public AggregateInfoModel AggregateInfo { get; set; }

        public CustomerMetricSoftwareProductMetricsModel Compass2Metrics { get; set; }
        public CustomerMetricProMetricsModel ProMetrics { get; set; }
        public CustomerMetricSoftwareProductMetricsModel LucidMetrics { get; set; }
    }
}
