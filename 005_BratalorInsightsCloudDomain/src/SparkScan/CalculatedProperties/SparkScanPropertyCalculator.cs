/*
 * Fills in a spark scan model's expiry in place. The scan expires one day after
 * AggregateInfo.CreatedDate and counts as expired once that time is strictly before the given or
 * current UTC time.
 */
namespace Bratalor.Insights.Cloud.Domain.SparkScan.CalculatedProperties
{
    using System;

    using Bratalor.Insights.Cloud.Domain.SparkScan.Models;

    public static class SparkScanPropertyCalculator
    {
        public static void AddProperties(SparkScanModel model)
        {
            AddProperties(model, DateTime.UtcNow);
        }

        public static void AddProperties(SparkScanModel model, DateTime utcNow)
        {
            model.ExpirationDate = model.AggregateInfo.CreatedDate.AddDays(1);
            // Example: a scan created at 10:00 expires at 10:00 the next day, and at exactly that
            // utcNow Expired is still false.
            model.Expired = model.ExpirationDate < utcNow;
        }
    }
}
