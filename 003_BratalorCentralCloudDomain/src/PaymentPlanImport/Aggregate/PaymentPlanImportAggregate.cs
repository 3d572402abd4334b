/*
 * Holds the state of one payment plan import and enforces how it moves between statuses. The
 * public constructor validates the add request and copies its values. It then starts the import as
 * Running, with a fresh metrics entity that has one run counted. A rerun resets the import to
 * Running and bumps the run count, plus the force count when asked. Setting the financial
 * subscription id, changing the financed amount, completing and erroring are accepted only while
 * Running. Completion also needs a financial subscription id set first, and both terminal steps
 * stamp EndDate and bump the matching metric.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands;
using Bratalor.Central.Cloud.Domain.PaymentPlanImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.PaymentPlanImport.Aggregate
{
    public class PaymentPlanImportAggregate : IAggregate
    {
        private string id;
        private decimal financedAmount;

        /// <summary>
        /// Sets only IsLegacy; Id and every other value stay at their defaults until assigned
        /// through the private setters.
        /// </summary>
        private PaymentPlanImportAggregate()
        {
            IsLegacy = false;
        }

        [Identifier("PaymentPlanImports")]
        public string Id 
        { 
            get => id;
            // Runs the required-string validator before storing, so the public constructor fails
            // when the identifier's Id is rejected.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value; 
            }
        }
        
        public DateTime ProductSubscriptionLastModifiedDate { get; private set; }

        public bool IsLegacy { get; private set; }

        public DateTime? FinancedPlanStartDate { get; private set; }
        
        public decimal? FinancedMonthlyPaymentAmount { get; private set; }

        public string Currency { get; private set; }

        public string PaymentProfileId { get; private set; }

        public decimal FinancedAmount
        {
            get => financedAmount;
            // Zero and negative values throw, so any assignment that succeeds leaves a positive
            // amount; for example, an add request that leaves FinancedAmount at its default 0
            // fails here.
            private set
            {
                if (value <= 0)
                {
                    throw new ArgumentException("Financed Amount if set it must be greater than 0.");
                }
                financedAmount = value;
            }
        }

        /// <summary>
        /// Must be non-empty before a completed request is accepted.
        /// </summary>
        public string FinancialSubscriptionId { get; set; }

        public ProcessStatusEnum Status { get; private set; }

        public ErrorValueObject Error { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public ImportMetricsEntity Metrics { get; private set; }

        public PaymentPlanImportAggregate(PaymentPlanImportIdentifier identifier, PaymentPlanImportAddForAggregateRequest request)
        {
            // Legacy imports need a start date, a monthly payment amount and a currency; a
            // non-legacy request skips all of these checks, so those values may arrive null.
            if (request.IsLegacy)
            {
                if (request.FinancedPlanStartDate is null)
                {
                    throw new ArgumentNullException(nameof(request.FinancedPlanStartDate));
                }

                if (request.FinancedMonthlyPaymentAmount is null)
                {
                    throw new ArgumentNullException(nameof(request.FinancedMonthlyPaymentAmount));
                }
                RequiredStringValidator.Validate(request.Currency, nameof(Currency));

                // Example: a PaymentProfileId of "12345" passes, "abc" throws, and a null or empty
                // id is allowed.
                if (!string.IsNullOrEmpty(request.PaymentProfileId) && !long.TryParse(request.PaymentProfileId, out _))
                {
                    throw new ArgumentException("PaymentProfileId if set must be a long 64-bit integer");
                }
            }

            Id = identifier.Id;
            IsLegacy = request.IsLegacy;
            FinancedPlanStartDate = request.FinancedPlanStartDate;
            FinancedMonthlyPaymentAmount = request.FinancedMonthlyPaymentAmount;
            ProductSubscriptionLastModifiedDate = request.ProductSubscriptionLastModifiedDate;
            PaymentProfileId = request.PaymentProfileId;
            Currency = request.Currency;

            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            // A new metrics entity with one run recorded for this first run; a rerun adds further
            // increments to the same entity.
            Metrics = new ImportMetricsEntity();
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            // Assigned last, through the positive-amount setter, so a zero or negative amount
            // makes the whole constructor throw after the other fields are set.
            FinancedAmount = request.FinancedAmount;
        }

        /// <summary>
        /// Allowed from any status, including Running, Completed or Error; it clears Error and
        /// EndDate so the run restarts with a new StartDate.
        /// </summary>
        public void Apply(PaymentPlanImportRerunForAggregateRequest request)
        {
            ProductSubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        /// <summary>
        /// Requires Running, then a value that the required-string validator accepts; a failed
        /// check leaves the previous id in place.
        /// </summary>
        public void Apply(PaymentPlanImportSetFinancialSubscriptionIdRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change FinancialSubscriptionId if it is not running.");
        }
            RequiredStringValidator.Validate(request.FinancialSubscriptionId, nameof(FinancialSubscriptionId));
            FinancialSubscriptionId = request.FinancialSubscriptionId;
        }

        /// <summary>
        /// Goes through the FinancedAmount setter, so a non-positive amount throws even while the
        /// import is Running.
        /// </summary>
        public void Apply(PaymentPlanImportChangeFinancedAmountRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change FinancedAmount if it is not running.");
            }
            FinancedAmount = request.FinancedAmount;
        }

        /// <summary>
        /// Example: an import restarted by a rerun but never given a financial subscription id
        /// cannot complete; an error request is still accepted for it.
        /// </summary>
        public void Apply(PaymentPlanImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }
            if (string.IsNullOrEmpty(FinancialSubscriptionId))
            {
                throw new InvalidOperationException("Cannot mark as completed if FinancialSubscriptionId is not set.");
            }

            if (string.IsNullOrEmpty(FinancialSubscriptionId))
            {
                throw new InvalidOperationException("Cannot mark as completed if FinancialSubscriptionId is not set.");
            }
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }

        /// <summary>
        /// A null error throws before any state changes, leaving the import Running; otherwise the
        /// request's ErrorModel is wrapped in a new ErrorValueObject.
        /// </summary>
        public void Apply(PaymentPlanImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }

            if (request.Error == null)
            {
                throw new ArgumentNullException(nameof(request.Error));
            }

            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
            Error = new ErrorValueObject(request.Error);
            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
    }
}
