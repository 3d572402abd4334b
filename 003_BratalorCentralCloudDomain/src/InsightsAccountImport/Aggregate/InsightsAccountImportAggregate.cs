/*
 * Tracks the lifecycle of one account import run. The constructor starts it Running with a UTC
 * start time. Complete and Fail each move a Running run to Completed or Error and stamp EndDate;
 * both throw on any other status. Applying a rerun request resets the run to Running whatever its
 * status, so a finished run must be rerun before it can finish again. Private setters mean only
 * these methods change state.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands;
using Bratalor.Central.Cloud.Domain.InsightsAccountImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.InsightsAccountImport.Aggregate
{
    /// <summary>
    /// One import run per Insights account. A run starts Running and ends Completed (with the Central customer it
    /// was linked to) or Error; a finished run runs again only through a rerun.
    /// </summary>
    public class InsightsAccountImportAggregate : IAggregate
    {
        private string id;

        private InsightsAccountImportAggregate()
        {
        }

        public InsightsAccountImportAggregate(InsightsAccountImportIdentifier identifier)
        {
            Id = identifier.Id;
            Status = ProcessStatusEnum.Running;
            StartDate = DateTime.UtcNow;
        }

        [Identifier("InsightsAccountImports")]
        public string Id
        {
            get => id;
            private set
            {
                // An Id that fails this validation makes the constructor throw before Status is
                // set.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public ProcessStatusEnum Status { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public string CustomerId { get; private set; }

        public string SubscriptionId { get; private set; }

        public ErrorModel Error { get; private set; }

        public void Apply(InsightsAccountImportRerunRequest request)
        {
            Status = ProcessStatusEnum.Running;
            // Clearing Error and EndDate stops a rerun from showing the last failure. CustomerId
            // and SubscriptionId keep their previous values.
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
        }

        /// <summary>
        /// Ends a running import with the Central customer (and the Central subscription of the account's licence).
        /// </summary>
        public void Complete(string customerId, string subscriptionId)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }

            // Validation runs before any assignment, so a rejected customerId leaves the run
            // Running and unchanged. subscriptionId is stored as given and is not validated.
            RequiredStringValidator.Validate(customerId, nameof(CustomerId));
            CustomerId = customerId;
            SubscriptionId = subscriptionId;
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
        }

        public void Fail(ErrorModel error)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }

            // A null error throws before Status changes, so the run stays Running.
            Error = error ?? throw new ArgumentNullException(nameof(error));
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
        }
    }
}
