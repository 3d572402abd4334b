/*
 * Holds one account's metrics for one month: the owning account id, its own id, year, month, and
 * two metric value objects, one for that month and one for the running total. It is created from
 * an add request and afterwards changed only by Apply with a change request, since every setter is
 * private. The id setters run RequiredStringValidator, and the metric setters throw
 * ArgumentNullException on null. Year and Month are set only in the public constructor.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands;
using Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Commands.Requests;
using Bratalor.Lucid.Cloud.Domain.Common.Aggregate.ValueObjects;

namespace Bratalor.Lucid.Cloud.Domain.AccountMonthMetric.Aggregate
{
    public class AccountMonthMetricAggregate : IAggregate
    {
        /// <summary>
        /// Id is not checked against Year and Month here; AccountMonthMetricCommandHandler performs
        /// that check before constructing.
        /// </summary>
        public AccountMonthMetricAggregate(AccountMonthMetricIdentifier identifier, AccountMonthMetricAddRequest request)
        {
            AccountId = identifier.AccountId;
            Id = identifier.Id;
            Year = request.Year;
            Month = request.Month;
            // The request models are wrapped in new value objects rather than stored as given.
            MonthMetrics = new MonthMetricValueObject(request.MonthMetrics);
            TotalMetrics = new MonthMetricValueObject(request.TotalMetrics);
        }

        /// <summary>
        /// Replaces both metric objects wholesale; year, month and both ids stay as they were.
        /// </summary>
        public void Apply(AccountMonthMetricChangeRequest request)
        {
            MonthMetrics = new MonthMetricValueObject(request.MonthMetrics);
            TotalMetrics = new MonthMetricValueObject(request.TotalMetrics);
        }

        [Identifier("Accounts")]
        public string AccountId
        {
            get
            {
                return this.accountId;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.AccountId));

                this.accountId = value;
            }
        }

        [Identifier("AccountMonthMetrics")]
        public string Id
        {
            get
            {
                return this.id;
            }
            private set
            {
                RequiredStringValidator.Validate(value, nameof(this.Id));

                this.id = value;
            }
        }

        public int Year
        {
            get; private set;
        }

        public int Month
        {
            get; private set;
        }

        public MonthMetricValueObject MonthMetrics
        {
            get
            {
                return this.monthMetrics;
            }
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(MonthMetrics));
                }
                this.monthMetrics = value;
            }
        }

        public MonthMetricValueObject TotalMetrics
        {
            get
            {
                return this.totalMetrics;
            }
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(TotalMetrics));
                }
                this.totalMetrics = value;
            }
        }

        /// <summary>
        /// Leaves every field unset and runs none of the setter checks.
        /// </summary>
        private AccountMonthMetricAggregate()
        {
        }

        private string accountId;
        private string id;
        private MonthMetricValueObject monthMetrics;
        private MonthMetricValueObject totalMetrics;
    }
}
