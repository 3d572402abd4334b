namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate.ValueObjects
{
    using System;

    using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;

    /// <summary>
    /// Defines the Account Metric Personal ValueObject.
    /// </summary>
    public class AccountMetricPersonalValueObject
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        private AccountMetricPersonalValueObject()
        {
        }

        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        /// <param name="model">The <see cref="AccountMetricPersonalModel"/>.</param>
        public AccountMetricPersonalValueObject(AccountMetricPersonalModel model)
        {
            // All figures are copied by value at construction, so later edits to the model never
            // reach this object.
            this.TotalScans = model.TotalScans;
            this.TotalChildren = model.TotalChildren;
            // LastScanDate stays null when the model has none, for example an account that has
            // never scanned.
            this.LastScanDate = model.LastScanDate;
            this.AverageMonthlyScans = model.AverageMonthlyScans;
            this.NumberOfScansInTheLast30Days = model.NumberOfScansInTheLast30Days;
        }

        /// <summary>
        /// Gets the Total Scans.
        /// </summary>
        public int TotalScans { get; private set; }

        /// <summary>
        /// Gets the Total Children.
        /// </summary>
        public int TotalChildren { get; private set; }

        /// <summary>
        /// Gets the Last Scan Date.
        /// </summary>
        public DateTime? LastScanDate { get; private set; }

        /// <summary>
        /// Gets the Average Monthly Scans.
        /// </summary>
        public int AverageMonthlyScans { get; private set; }

        /// <summary>
        /// Gets the Number Of Scans In The Last 30 Days.
        /// </summary>
        public int NumberOfScansInTheLast30Days { get; private set; }
    }
}
