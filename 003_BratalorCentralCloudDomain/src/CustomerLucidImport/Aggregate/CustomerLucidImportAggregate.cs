/*
 * Tracks one customer import run as an aggregate. Construction or a rerun request puts it into
 * Running with a fresh UTC start time and clears the account id, error and end date, while a
 * single ImportMetricsEntity keeps counting across reruns. While the import is Running, an account
 * id can be set, and the run ends either as Completed, which needs that id, or as Error, which
 * needs an error. Both of those stamp EndDate and bump the matching metric. Every Apply after the
 * start throws InvalidOperationException unless the status is Running, except the rerun, which has
 * no status check.
 */
using System;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.Entities;
using Bratalor.Central.Cloud.Domain.Common.Aggregate.ValueObjects;
using Bratalor.Central.Cloud.Domain.Common.Commands.Requests;
using Bratalor.Central.Cloud.Domain.Common.Models;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands;
using Bratalor.Central.Cloud.Domain.CustomerLucidImport.Commands.Requests;
using ZettaVision.CloudCore.Domain;

namespace Bratalor.Central.Cloud.Domain.CustomerLucidImport.Aggregate
{
    public class CustomerLucidImportAggregate : IAggregate
    {
        #region Properties

        private string id;
        [Identifier("CustomerLucidImports")]
        public string Id
        {
            get { return id; }
            private set
            {
                // Every assignment to Id, including the one in the public constructor, passes
                // through this validator before the field is set.
                RequiredStringValidator.Validate(value, nameof(Id));
                id = value;
            }
        }

        public DateTime CustomerLastModifiedDate { get; private set; }

        public string LucidAccountId { get; private set; }

        public ProcessStatusEnum Status { get; private set; }

        public ErrorValueObject Error { get; private set; }

        public DateTime StartDate { get; private set; }

        public DateTime? EndDate { get; private set; }

        public ImportMetricsEntity Metrics { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves every property at its default and creates no Metrics entity, so an instance built
        /// this way gets Metrics only if something else assigns it.
        /// </summary>
        private CustomerLucidImportAggregate()
        {
        }

        public CustomerLucidImportAggregate(CustomerLucidImportIdentifier identifier, CustomerLucidImportAddForAggregateRequest request)
        {
            Id = identifier.Id;
            CustomerLastModifiedDate = request.CustomerLastModifiedDate;

            LucidAccountId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics = new ImportMetricsEntity();
            // The first run is counted here, so a new aggregate starts with a run count of one.
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Resets the run state in place but keeps Metrics, so counters add up over every run, with
        /// one more run per call and one more forced run when Force is set.
        /// </summary>
        public void Apply(CustomerLucidImportRerunForAggregateRequest request)
        {
            CustomerLastModifiedDate = request.CustomerLastModifiedDate;

            LucidAccountId = null;
            Status = ProcessStatusEnum.Running;
            Error = null;
            StartDate = DateTime.UtcNow;
            EndDate = null;
            Metrics.Apply(new ImportMetricsIncrementRunCountRequest());
            if(request.Force)
            {
                Metrics.Apply(new ImportMetricsIncrementForceRunCountRequest());
            }
        }

        public void Apply(CustomerLucidImportSetLucidAccountIdRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot change LucidAccountId if it is not running.");
            }
            // The value is validated only after the Running check, so a finished import rejects
            // the call on status before the value is looked at.
            RequiredStringValidator.Validate(request.LucidAccountId, nameof(request.LucidAccountId));
            LucidAccountId = request.LucidAccountId;
        }

        public void Apply(CustomerLucidImportCompletedRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark as completed if it is not running.");
            }
            // Completion needs an account id set during this run, because both the constructor and
            // a rerun reset it to null.
            if (String.IsNullOrEmpty(LucidAccountId))
            {
                throw new InvalidOperationException("Cannot mark as completed if ProClinicId is not set.");
            }
            Status = ProcessStatusEnum.Completed;
            EndDate = DateTime.UtcNow;
            Metrics.Apply(new ImportMetricsIncrementCompletedCountRequest());
        }

        public void Apply(CustomerLucidImportErrorRequest request)
        {
            if (Status != ProcessStatusEnum.Running)
            {
                throw new InvalidOperationException("Cannot mark error if it is not running.");
            }
            if (request.Error == null)
            {
                throw new ArgumentNullException(nameof(Error));
            }
            Status = ProcessStatusEnum.Error;
            EndDate = DateTime.UtcNow;
            // The incoming error is wrapped in a new ErrorValueObject instead of being stored as
            // given.
            Error = new ErrorValueObject(request.Error);
            Metrics.Apply(new ImportMetricsIncrementErrorCountRequest());
        }
        #endregion
    }
}
