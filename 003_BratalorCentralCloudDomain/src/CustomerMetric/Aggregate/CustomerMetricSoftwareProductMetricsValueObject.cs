/*
 * Holds one product's scan history as a first scan date, a last scan date and a scan count, all
 * with private setters. The constructor checks that the three values agree before copying them,
 * and the count setter rejects negatives.
 */
using System;
using Bratalor.Central.Cloud.Domain.CustomerMetric.Models;

namespace Bratalor.Central.Cloud.Domain.CustomerMetric.Aggregate
{
    public class CustomerMetricSoftwareProductMetricsValueObject
    {
        private DateTime? firstScanDate;
        private DateTime? lastScanDate;
        private int scanCount;

        private CustomerMetricSoftwareProductMetricsValueObject() { }

        public CustomerMetricSoftwareProductMetricsValueObject(CustomerMetricSoftwareProductMetricsModel model)
        {
            // A zero count means no scans, so both dates must be absent.
            if (model.ScanCount == 0)
            {
                if (model.FirstScanDate.HasValue || model.LastScanDate.HasValue)
                {
                    throw new InvalidOperationException("ScanCount must be non-zero when FirstScanDate or LastScanDate are set.");
                }
            }

            // Any non-zero count, including a negative one, needs both dates; example: a count of
            // 2 with only FirstScanDate set throws here.
            if (model.ScanCount != 0)
            {
                if (!model.FirstScanDate.HasValue || !model.LastScanDate.HasValue)
                {
                    throw new InvalidOperationException("FirstScanDate and LastScanDate must be set.");
                }
            }

            if (model.FirstScanDate.HasValue)
            {
                if (model.LastScanDate.HasValue)
                {
                    // Equal dates pass, so a single scan whose first and last dates are the same
                    // instant is valid.
                    if (model.LastScanDate.Value < model.FirstScanDate.Value)
                    {
                        throw new InvalidOperationException("LastScanDate must be greater than or equal to FirstScanDate.");
                    }
                }
            }

            FirstScanDate = model.FirstScanDate;
            LastScanDate = model.LastScanDate;
            ScanCount = model.ScanCount;
        }

        public DateTime? FirstScanDate
        {
            get => firstScanDate;
            private set
            {
                firstScanDate = value;
            }
        }

        public DateTime? LastScanDate
        {
            get => lastScanDate;
            private set
            {
                lastScanDate = value;
            }
        }

        public int ScanCount
        {
            get => scanCount;
            private set
            {
                // A negative count with both dates set survives the earlier checks and is rejected
                // here; for example, a count of -1 throws ArgumentException after the dates were
                // already copied.
                if (value < 0)
                {
                    throw new ArgumentException("ScanCount cannot be less than zero.");
                }

                scanCount = value;
            }
        }
    }
}
