/*
 * Tracks one run of importing a referral bonus for a customer as a small state machine. It starts
 * Running, two steps each set a flag once, and it ends Completed only when both flags are set, or
 * Error when a failure is recorded. A rerun returns a non-completed import to Running and bumps
 * the run metrics, but leaves the two flags as they were. Each Apply method checks the current
 * status before changing anything and throws InvalidOperationException on an illegal transition.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.ReferralBonus.Models;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands;
using Bratalor.Central.Cloud.Domain.ReferralBonusImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using ZettaVision.CloudCore.Domain.Aggregate.Entities;

namespace Bratalor.Central.Cloud.Domain.ReferralBonusImport.Aggregate
{
    public class ReferralBonusImportAggregate : IAggregate
    {
        private string customerId;
        private string id;

        private ReferralBonusReferralValueObject referral;

        /// <summary>
        /// Has no body, so it sets no fields and skips the setter checks.
        /// </summary>
        private ReferralBonusImportAggregate()
        {
        }

        [Identifier("ReferralBonusImports")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public string CustomerId
        {
            get => customerId;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(CustomerId));
                customerId = value;
            }
        }

        public ReferralBonusReferralValueObject Referral
        {
            get => referral;
            // Null is rejected, so creating with a request whose Referral is null throws
            // ArgumentNullException.
            private set
            {
                if (value == null)
                {
                    throw new ArgumentNullException(nameof(Referral));
                }

                referral = value;
            }
        }

        public ReferralBonusTypeEnum Type { get; private set; }

        public bool ReferralBonusCreatedInChargify { get; private set; }
        public bool NotificationSent { get; private set; }

        public ProcessStatusEnum Status { get; private set; }

        public ErrorValueObject Error { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public ImportMetricsEntity Metrics { get; private set; }

        /// <summary>
        /// Starts a run: validates Id, CustomerId and Referral through the setters, sets Running
        /// with a fresh UTC start time, and counts the first run in new metrics.
        /// </summary>
        public ReferralBonusImportAggregate(ReferralBonusImportIdentifier identifier,
            ReferralBonusImportCreateRequest request)
        {
            Id = identifier.Id;
            CustomerId = request.CustomerId;
            Referral = request.Referral == null ? null : new ReferralBonusReferralValueObject(request.Referral);
            Type = request.Type;

            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;

            Metrics = new ImportMetricsEntity();
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }

        public void Apply(ReferralBonusImportRerunForAggregateRequest request)
        {
            // A rerun is allowed from Running or Error. Rerunning a Running import restarts its
            // clock and counts another run.
            if (Status == ProcessStatusEnum.Completed)
            {
                throw new InvalidOperationException("Cannot rerun if the import is already completed.");
            }

            // ReferralBonusCreatedInChargify and NotificationSent are not reset, so steps done
            // before an error stay done and cannot be set again after the rerun.
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;

            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());

            // A forced rerun is counted twice: once as a run and once as a forced run.
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        public void Apply(ReferralBonusImportSetReferralBonusCreatedInChargifyRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change ReferralBonusCreated if it is not running.");
            }

            // Each flag may be set only once over the aggregate's life, so a second call throws,
            // even across reruns.
            if (ReferralBonusCreatedInChargify)
            {
                throw new InvalidOperationException("ReferralBonusCreated is already set to true.");
            }

            ReferralBonusCreatedInChargify = true;
        }

        public void Apply(ReferralBonusImportSetNotificationSentRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change NotificationSent if it is not running.");
            }

            if (NotificationSent)
            {
                throw new InvalidOperationException("NotificationSent is already set to true.");
            }

            NotificationSent = true;
        }

        public void Apply(ReferralBonusImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }

            // Completion needs both steps. For example, if created is set but the notification is
            // not sent, this throws and the status stays Running.
            if (!ReferralBonusCreatedInChargify)
            {
                throw new InvalidOperationException("Cannot mark as completed if ReferralBonusCreated is not set.");
            }

            if (!NotificationSent)
            {
                throw new InvalidOperationException("Cannot mark as completed if NotificationSent is not set.");
            }

            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;

            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }

        public void Apply(ReferralBonusImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }

            // Checked after the status check, so a null error on a non-running import reports the
            // status problem first.
            if (request.Error == null)
            {
                throw new ArgumentNullException("Error");
            }

            // Ends the run in Error with the UTC end time and the error wrapped in a new
            // ErrorValueObject. A later rerun clears Error again.
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
            Error = new ErrorValueObject(request.Error);

            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
    }
}
