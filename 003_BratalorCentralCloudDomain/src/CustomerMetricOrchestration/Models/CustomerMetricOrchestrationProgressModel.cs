/*
 * Holds the running totals of an orchestration run. There are skipped and updated counts for Pro,
 * Compass and Lucid, all set to zero at construction and marked required for validation. It also
 * holds a completed month for Pro and for Compass, each null until something assigns it.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models
{
    public class CustomerMetricOrchestrationProgressModel
    {
        public CustomerMetricOrchestrationProgressModel()
        {
            ProUpdates = 0;
            CompassUpdates = 0;
            LucidUpdates = 0;
            ProSkipped = 0;
            CompassSkipped = 0;
            LucidSkipped = 0;
        }

        [Required]
        public int ProSkipped { get; set; }

        [Required]
        public int CompassSkipped { get; set; }

        [Required]
        public int LucidSkipped { get; set; }

        [Required]
        public int ProUpdates { get; set; }

        [Required]
        public int CompassUpdates { get; set; }

        [Required]
        public int LucidUpdates { get; set; }

        public DateTime? ProMonthCompleted { get; set; }

        public DateTime? CompassMonthCompleted { get; set; }
    }
}
