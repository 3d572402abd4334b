namespace Bratalor.Insights.Cloud.Domain.AccountMetric.Aggregate.ValueObjects
{
    using System;

    using Bratalor.Insights.Cloud.Domain.AccountMetric.Models;

    /// <summary>
    /// Defines the Account Metric Professional ValueObject.
    /// </summary>
    public class AccountMetricProfessionalValueObject
    {
        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        private AccountMetricProfessionalValueObject()
        {
        }

        /// <summary>
        /// Defines the Constructor.
        /// </summary>
        /// <param name="model">The <see cref="AccountMetricProfessionalModel"/>.</param>
        public AccountMetricProfessionalValueObject(AccountMetricProfessionalModel model)
        {
            // All figures are copied by value, so the value object stays fixed once built; a null
            // model throws here, which is why the aggregate only builds this when Professional is
            // present.
            this.TotalClients = model.TotalClients;
            this.TotalChildClients = model.TotalChildClients;
            this.TotalScans = model.TotalScans;
            this.TotalLocalScans = model.TotalLocalScans;
            this.TotalRemoteScans = model.TotalRemoteScans;
            this.TotalChildScans = model.TotalChildScans;
            // LastScanDate stays nullable, because a professional account may have no scans yet.
            this.LastScanDate = model.LastScanDate;
            this.AverageMonthlyScans = model.AverageMonthlyScans;
            this.NumberOfScansInTheLast30Days = model.NumberOfScansInTheLast30Days;
        }

        /// <summary>
        /// Gets the Total Clients.
        /// </summary>
        public int TotalClients { get; private set; }

        /// <summary>
        /// Gets the Total Child Clients.
        /// </summary>
        public int TotalChildClients { get; private set; }

        /// <summary>
        /// Gets the Total Scans.
        /// </summary>
        public int TotalScans { get; private set; }

        /// <summary>
        /// Gets the Total Local Scans.
        /// </summary>
        public int TotalLocalScans { get; private set; }

        /// <summary>
        /// Gets the Total Remote Scans.
        /// </summary>
        public int TotalRemoteScans { get; private set; }

        /// <summary>
        /// Gets the Total Child Scans.
        /// </summary>
        public int TotalChildScans { get; private set; }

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
