/*
 * Tracks a single run of importing a customer into a ProClinic record as a small state machine.
 * The constructor and the rerun Apply both start a run: status Running, a fresh UTC start date, a
 * cleared result and error, and one more run counted in Metrics. While the run is Running,
 * SetProClinicId records the target id. Completed or Error then ends the run, stamps EndDate and
 * bumps the matching metric. Completion needs ProClinicId first, so the expected order is start or
 * rerun, then set the id, then complete.
 */
using System;
using ZettaVision.CloudCore.Domain;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerProImport.Commands.Requests;

namespace Bratalor.Central.Cloud.Domain.CustomerProImport.Aggregate
{
    public class CustomerProImportAggregate : IAggregate
    {
        #region Private Data Members

        /// <summary>
        /// Backing field for Id, so every assignment passes through the validating setter.
        /// </summary>
        private string id;

        #endregion

        #region Properties

        /// <summary>
        ///     Id of this CustomerProImport.
        /// </summary>
        [Identifier("CustomerProImports")]
        public string Id
        {
            get => id;
            private set
            {
                // This also runs for the constructor's assignment, so an invalid identifier stops
                // construction before any other state is set.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        /// <summary>
        ///     Date that the Customer was last modified.
        /// </summary>
        public DateTime CustomerLastModifiedDate { get; private set; }

        /// <summary>
        ///     Id of the ProClinic this was sync'ed to.
        /// </summary>
        public string ProClinicId { get; private set; }
        /// <summary>
        ///     Current Status of this import.
        /// </summary>
        public ProcessStatusEnum Status { get; private set; }

        /// <summary>
        ///     Error message that happened during the import.
        /// </summary>
        public Common.Aggregate.ValueObjects.ErrorValueObject Error { get; private set; }

        /// <summary>
        ///     Date the import process started.
        /// </summary>
        public DateTime StartDate { get; private set; }

        /// <summary>
        ///     Date the import process ended.
        /// </summary>
        public DateTime? EndDate { get; private set; }

        /// <summary>
        ///     How many times this import has run.
        /// </summary>
        public ImportMetricsEntity Metrics { get; private set; }

        #endregion

        /// <summary>
        /// Builds an instance with nothing assigned and no validation run.
        /// </summary>
        private CustomerProImportAggregate()
        {
        }

        #region Constructor

        public CustomerProImportAggregate(CustomerProImportIdentifier identifier,
            CustomerProImportAddForAggregateRequest request)
        {
            Id = identifier.Id;
            CustomerLastModifiedDate = request.CustomerLastModifiedDate;
            ProClinicId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            // Start time is taken from the server clock in UTC, not from the request.
            StartDate = DateTime.UtcNow;
            EndDate = new DateTime?();
            Metrics = new ImportMetricsEntity();
            // Counts the initial run, so the constructor itself adds one to the run count.
            Metrics.Apply(new Common.Commands.Requests.ImportMetricsIncrementRunCountRequest());
        }

        #endregion

        #region Public Methods

        /// <summary>
        ///     Executed a Rerun.
        /// </summary>
        /// <param name="request"></param>
        public void Apply(CustomerProImportRerunForAggregateRequest request)
        {
            // A rerun has no status check, so it is accepted from Running, Completed or Error. It
            // drops any earlier ProClinicId and Error.
            CustomerLastModifiedDate = request.CustomerLastModifiedDate;
            ProClinicId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = new DateTime?();
            Metrics.Apply(new Common.Commands.Requests.ImportMetricsIncrementRunCountRequest());
            // A forced rerun adds one to both the run count and the force-run count. An unforced
            // rerun adds one to the run count only.
            if (!request.Force)
                return;
            Metrics.Apply(new Common.Commands.Requests.ImportMetricsIncrementForceRunCountRequest());
        }

        public void Apply(CustomerProImportSetProClinicIdRequest request)
        {
            // While Running, the id may be set more than once, and the last value wins.
            if (Status != ProcessStatusEnum.Running)
                throw new InvalidOperationException("Cannot change ProClinicId if it is not running.");
            RequiredStringValidator.Validate(request.ProClinicId, nameof(ProClinicId));
            ProClinicId = request.ProClinicId;
        }

        public void Apply(CustomerProImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            // Guards the order of calls: Completed fails unless SetProClinicId succeeded earlier
            // in the same run.
            if (string.IsNullOrEmpty(ProClinicId))
                throw new InvalidOperationException("Cannot mark as completed if ProClinicId is not set.");
            Status = ProcessStatusEnum.Completed;
            EndDate = new DateTime?(DateTime.UtcNow);
            Metrics.Apply(new Common.Commands.Requests.ImportMetricsIncrementCompletedCountRequest());
        }

        public void Apply(CustomerProImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            // A missing error is rejected before any state changes, so a failed call leaves the
            // aggregate Running.
            if (request.Error == null)
                throw new ArgumentNullException(nameof(Error));
            Status = ProcessStatusEnum.Error;
            EndDate = new DateTime?(DateTime.UtcNow);
            // The request's error is wrapped in a value object, so later reads see the
            // ErrorValueObject type rather than the request's form.
            Error = new Common.Aggregate.ValueObjects.ErrorValueObject(request.Error);
            Metrics.Apply(new Common.Commands.Requests.ImportMetricsIncrementErrorCountRequest());
        }


        #endregion
    }

}
