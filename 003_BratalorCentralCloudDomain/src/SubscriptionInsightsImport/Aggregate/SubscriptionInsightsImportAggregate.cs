/*
 * Holds the state of one subscription insights import and enforces its life cycle. Construction
 * and rerun both put the import into Running, stamp StartDate, clear EndDate, Error and
 * InsightsAccountId, and bump the run count in Metrics. While the import is Running, the insights
 * account id can be set. The import then ends as Completed, which needs that id, or as Error,
 * which needs an error model; each ending stamps EndDate and bumps the matching metric. Rerun has
 * no status check, so it restarts an import from any status.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.SubscriptionInsightsImport.Aggregate
{
    public class SubscriptionInsightsImportAggregate : IAggregate
    {
        private string customerId;
        private string id;

        /// <summary>
        /// Private parameterless constructor; it sets no Id or CustomerId, so their validators do
        /// not run on this path.
        /// </summary>
        private SubscriptionInsightsImportAggregate()
        {
            WaitingOnAccountRequirements = false;
        }

        /// <summary>
        /// The setter runs RequiredStringValidator before storing the value, on every write
        /// including the constructor's.
        /// </summary>
        [Identifier("SubscriptionInsightsImports")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, "Id");
                id = value;
            }
        }

        /// <summary>
        /// Copied from the add or rerun request; no other code here reads or changes it.
        /// </summary>
        public DateTime SubscriptionLastModifiedDate { get; private set; }

        public string CustomerId
        {
            get => customerId;

            private set
            {
                RequiredStringValidator.Validate(value, "CustomerId");
                customerId = value;
            }
        }

        public ProcessStatusEnum Status { get; private set; }

        public ErrorValueObject Error { get; private set; }
        /// <summary>
        /// Copied from the error request when the import fails, and reset to false on creation and
        /// on every rerun.
        /// </summary>
        public bool WaitingOnAccountRequirements { get; private set; }
        public DateTime StartDate { get; private set; }
        public DateTime? EndDate { get; private set; }
        /// <summary>
        /// Null after creation and after every rerun; it must be set through its own request before
        /// Completed is accepted.
        /// </summary>
        public string InsightsAccountId { get; private set; }

        /// <summary>
        /// Created once in the public constructor and kept across reruns, so its counts accumulate
        /// over the import's whole life.
        /// </summary>
        public ImportMetricsEntity Metrics { get; private set; }

        public SubscriptionInsightsImportAggregate(SubscriptionInsightsImportIdentifier identifier, SubscriptionInsightsImportAddForAggregateRequest request)
        {
            Id = identifier.Id;
            CustomerId = request.CustomerId;
            SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            Status = ProcessStatusEnum.Running;
            Error = null;
            WaitingOnAccountRequirements = false;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            InsightsAccountId = null;

            Metrics = new ImportMetricsEntity();
            // The first run is counted here, just as each later run is counted in the rerun path.
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }

        /// <summary>
        /// Restarts the import with new customer and date data. Because the account id is cleared,
        /// a rerun import must set the id again before it can complete.
        /// </summary>
        public void Apply(SubscriptionInsightsImportRerunForAggregateRequest request)
        {
            CustomerId = request.CustomerId;
            SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            InsightsAccountId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            WaitingOnAccountRequirements = false;
            StartDate = DateTime.UtcNow;
            EndDate = null;

            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());

            // A forced rerun bumps both the run count and the force-run count; an unforced rerun
            // bumps only the run count.
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        /// <summary>
        /// The status check comes before validation, so a non-running import rejects even a valid
        /// id with InvalidOperationException. Calling this again while Running overwrites the
        /// stored id.
        /// </summary>
        public void Apply(SubscriptionInsightsImportSetInsightsAccountIdRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change insights account id if it is not running.");
            }

            RequiredStringValidator.Validate(request.InsightsAccountId, "InsightsAccountId");
            InsightsAccountId = request.InsightsAccountId;
        }

        /// <summary>
        /// Both checks must pass. For example, an import that is created and then completed without
        /// an account id throws, and its status stays Running.
        /// </summary>
        public void Apply(SubscriptionInsightsImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }

            if (string.IsNullOrEmpty(InsightsAccountId))
            {
                throw new InvalidOperationException("Cannot mark as completed if InsightsAccountId is not set.");
            }

            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;

            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }

        /// <summary>
        /// The status check comes first, so an import that has already ended throws
        /// InvalidOperationException even when Error is null.
        /// </summary>
        public void Apply(SubscriptionInsightsImportErrorRequest request)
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
            // The incoming error model is wrapped in a new ErrorValueObject.
            Error = new ErrorValueObject(request.Error);
            WaitingOnAccountRequirements = request.WaitingOnAccountRequirements;

            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
    }
}
