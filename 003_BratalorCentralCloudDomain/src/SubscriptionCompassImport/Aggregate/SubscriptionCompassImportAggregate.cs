/*
 * Holds the state of one Compass import run for a customer subscription. The public constructor
 * starts a run as Running. Apply overloads then record the Compass account and license ids and end
 * the run as Completed or Error; each of these acts only while Running. A rerun request resets the
 * run to Running from any status and clears the ids, the error and the end date. Metrics keeps
 * counting across runs, adding to the run, force-run, completed and error counts. The expected
 * order is: create or rerun, set both ids, then complete; an error may end the run at any point
 * while it is Running.
 */
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands;
using Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;
using System;

namespace Bratalor.Central.Cloud.Domain.SubscriptionCompassImport.Aggregate
{
    public class SubscriptionCompassImportAggregate : IAggregate
    {
        private string customerId;

        private string id;

        /// <summary>
        /// Parameterless constructor; it sets only WaitingOnPrescriptionOrCredentials, so every
        /// other property keeps its default, and Id and CustomerId bypass their validating setters.
        /// </summary>
        private SubscriptionCompassImportAggregate()
        {
            WaitingOnPrescriptionOrCredentials = false;
        }

        /// <summary>
        /// Carries the same Identifier attribute as SubscriptionCompassImportIdentifier.Id, which
        /// supplies this value in the public constructor.
        /// </summary>
        [Identifier("SubscriptionCompassImports")]
        public string Id
        {
            get => id;
            private set
            {
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public DateTime SubscriptionLastModifiedDate { get; private set; }

        public string CustomerId
        {
            get => customerId;
            // Rejects the value through RequiredStringValidator, so a request without a customer
            // fails both on creation and on rerun.
            private set
            {
                RequiredStringValidator.Validate(value, nameof(CustomerId));
                customerId = value;
            }
        }

        public string CompassAccountId { get; private set; }

        public string CompassLicenseId { get; private set; }

        public ProcessStatusEnum Status { get; private set; }

        public ErrorValueObject Error { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public bool WaitingOnPrescriptionOrCredentials { get; private set; }

        public ImportMetricsEntity Metrics { get; private set; }

        /// <summary>
        /// Starts the first run. Both Compass ids are cleared, so both must be set again before
        /// completion is allowed.
        /// </summary>
        public SubscriptionCompassImportAggregate(SubscriptionCompassImportIdentifier identifier, SubscriptionCompassImportAddForAggregateRequest request)
        {
            Id = identifier.Id;
            CustomerId = request.CustomerId;
            SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            CompassAccountId = null;
            CompassLicenseId = null;
            Status = ProcessStatusEnum.Running;
            WaitingOnPrescriptionOrCredentials = false;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics = new ImportMetricsEntity();
            // A new aggregate therefore begins with one run counted.
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }

        /// <summary>
        /// Allowed in any status, including Running; it overwrites the customer and date and starts
        /// the clock again, while keeping the earlier Metrics.
        /// </summary>
        public void Apply(SubscriptionCompassImportRerunForAggregateRequest request)
        {
            CustomerId = request.CustomerId;
            SubscriptionLastModifiedDate = request.SubscriptionLastModifiedDate;
            CompassAccountId = null;
            CompassLicenseId = null;
            Status = ProcessStatusEnum.Running;
            WaitingOnPrescriptionOrCredentials = false;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            // A forced rerun counts both as a run and as a forced run.
            if (request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        public void Apply(SubscriptionCompassImportSetCompassAccountIdRequest request)
        {
            // Once Completed or Error, the id is frozen until a rerun.
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change CompassAccountId if it is not running.");
            }
            RequiredStringValidator.Validate(request.CompassAccountId, nameof(SubscriptionCompassImportSetCompassAccountIdRequest.CompassAccountId));
            CompassAccountId = request.CompassAccountId;
        }

        /// <summary>
        /// Same guards as the account id: the run must be Running and the value must pass
        /// RequiredStringValidator.
        /// </summary>
        public void Apply(SubscriptionCompassImportSetCompassLicenseIdRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change CompassLicenseId if it is not running.");
            }
            RequiredStringValidator.Validate(request.CompassLicenseId, nameof(SubscriptionCompassImportSetCompassLicenseIdRequest.CompassLicenseId));
            CompassLicenseId = request.CompassLicenseId;
        }

        public void Apply(SubscriptionCompassImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }
            // Completion requires both Compass ids, so the two set requests must come first; their
            // order between themselves does not matter.
            if (string.IsNullOrEmpty(CompassAccountId))
            {
                throw new InvalidOperationException("Cannot mark as completed if CompassAccountId is not set.");
            }
            if (string.IsNullOrEmpty(CompassLicenseId))
            {
                throw new InvalidOperationException("Cannot mark as completed if CompassLicenseId is not set.");
            }
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }
        
        public void Apply(SubscriptionCompassImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }
            // The Running check comes before the null check, so a finished run reports the status
            // error first.
            if (request.Error == null)
            {
                throw new ArgumentNullException(nameof(request.Error));
            }
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
            // The error model is wrapped in a new value object.
            Error = new ErrorValueObject(request.Error);
            // Lets the caller record whether the run stopped to wait for prescription or
            // credentials; a rerun resets this to false.
            WaitingOnPrescriptionOrCredentials = request.WaitingOnPrescriptionOrCredentials;
            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
    }
}
