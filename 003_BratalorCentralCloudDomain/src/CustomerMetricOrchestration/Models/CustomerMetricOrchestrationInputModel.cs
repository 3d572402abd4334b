/*
 * Holds the date settings of an orchestration run: a required LastMonth and CheckBefore, plus
 * optional on-or-after dates for Pro, Compass and Lucid.
 */
using System;

namespace Bratalor.Central.Cloud.Domain.CustomerMetricOrchestration.Models
{
    public class CustomerMetricOrchestrationInputModel
    {
        public DateTime LastMonth { get; set; }

        public DateTime? ProMonthCheckOnOrAfter { get; set; }

        public DateTime? CompassMonthCheckOnOrAfter { get; set; }

        public DateTime? LucidCheckOnOrAfter { get; set; }

        public DateTime CheckBefore { get; set; }
    }
}
